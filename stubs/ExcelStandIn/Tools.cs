// Stands in for the VSTO runtime (Microsoft.Office.Tools, .Excel, Microsoft.VisualStudio.Tools.Applications.Runtime):
// the add-in base class, custom task panes and the application factory.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
        }
    }
}

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        private readonly Excel.ApplicationFactory factory;
        private RibbonBase[] ribbons;

        protected AddInBase(Excel.ApplicationFactory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.factory = factory;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>
        /// The type and cookie are ignored, and the factory's application is handed back. VSTO
        /// instead looks the host item up by them.
        /// </summary>
        protected T GetHostItem<T>(Type type, string cookie) => (T)(object)factory.Application;

        protected virtual void Initialize()
        {
        }

        protected virtual RibbonBase[] CreateRibbonObjects() => new RibbonBase[0];

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        /// <summary>Start-up in Office's order: initialise, create the ribbons, finish (raises Startup), load the ribbons.</summary>
        internal void Start()
        {
            Initialize();
            ribbons = CreateRibbonObjects();
            FinishInitialization();
            foreach (RibbonBase ribbon in ribbons)
            {
                ribbon.OnLoad();
            }
        }

        internal void Stop() => OnShutdown();
    }

    public class CustomTaskPaneCollection
    {
        internal readonly List<CustomTaskPane> List = new List<CustomTaskPane>();

        /// <summary>
        /// The window argument is ignored in this stub. VSTO creates the pane for that document
        /// window.
        /// </summary>
        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title);
            List.Add(pane);
            return pane;
        }
    }

    public class CustomTaskPane
    {
        private bool visible;
        private MsoCTPDockPosition dockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
        private int width = 300, height = 200;

        internal CustomTaskPane(UserControl control, string title)
        {
            Control = control;
            Title = title;
        }

        internal event Action Changed;
        public event EventHandler VisibleChanged;
        public event EventHandler DockPositionChanged;

        public UserControl Control { get; }
        public string Title { get; }
        public MsoCTPDockPositionRestrict DockPositionRestrict { get; set; }
        public int Width { get => width; set => Set(ref width, value, null); }
        public int Height { get => height; set => Set(ref height, value, null); }
        public bool Visible { get => visible; set => Set(ref visible, value, VisibleChanged); }
        public MsoCTPDockPosition DockPosition { get => dockPosition; set => Set(ref dockPosition, value, DockPositionChanged); }

        private void Set<T>(ref T field, T value, EventHandler changed)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            Changed?.Invoke();
            changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SmartTagCollection
    {
    }
}

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory
    {
        internal readonly Interop.Excel.Application Application;
        internal readonly RibbonFactory Ribbons = new RibbonFactory();
        internal readonly CustomTaskPaneCollection Panes = new CustomTaskPaneCollection();

        internal ApplicationFactory(Interop.Excel.Application application)
        {
            Application = application;
        }

        public RibbonFactory GetRibbonFactory() => Ribbons;

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection() => Panes;

        public SmartTagCollection CreateSmartTagCollection() => new SmartTagCollection();
    }
}
