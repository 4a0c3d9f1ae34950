// Stands in for the VSTO ribbon runtime (Microsoft.Office.Tools.Ribbon): the ribbon model the designer code builds.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonUI
    {
        internal event Action<string> TabActivated;

        /// <summary>
        /// ActivateTab only raises TabActivated here and leaves it to the host to act on it,
        /// whereas in Office it selects the named tab.
        /// </summary>
        public void ActivateTab(string controlId) => TabActivated?.Invoke(controlId);
    }

    public class RibbonPosition
    {
        internal RibbonPosition(string officeId)
        {
            OfficeId = officeId;
        }

        internal string OfficeId { get; }

        public RibbonPosition AfterOfficeId(string officeId) => new RibbonPosition(officeId);
    }

    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        internal RibbonFactory()
        {
        }

        public RibbonPosition RibbonPosition { get; } = new RibbonPosition(null);

        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonToggleButton CreateRibbonToggleButton() => new RibbonToggleButton();
        public RibbonCheckBox CreateRibbonCheckBox() => new RibbonCheckBox();
        public RibbonSeparator CreateRibbonSeparator() => new RibbonSeparator();
        public RibbonDialogLauncher CreateRibbonDialogLauncher() => new RibbonDialogLauncher();
    }

    public abstract class RibbonComponent
    {
        private string label;

        internal event Action Changed;

        public string Name { get; set; }
        public string Label { get => label; set { label = value; OnChanged(); } }

        /// <summary>
        /// SuspendLayout, ResumeLayout and PerformLayout have empty bodies in this stub, unlike
        /// VSTO, where they hold back the layout of the control and then apply it.
        /// </summary>
        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }

        internal void OnChanged() => Changed?.Invoke();
    }

    public abstract class RibbonBase : RibbonComponent, IDisposable
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public string RibbonType { get; set; }
        public RibbonUI RibbonUI { get; } = new RibbonUI();
        public event RibbonUIEventHandler Load;

        internal void OnLoad() => Load?.Invoke(this, new RibbonUIEventArgs());

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose() => Dispose(true);
    }

    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase => factory.Ribbons.OfType<T>().FirstOrDefault();
    }

    public class RibbonTab : RibbonComponent
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
        public RibbonPosition Position { get; set; }
    }

    public class RibbonGroup : RibbonComponent
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public RibbonDialogLauncher DialogLauncher { get; set; }
    }

    public class RibbonDialogLauncher : RibbonComponent
    {
    }

    public abstract class RibbonControl : RibbonComponent
    {
        private bool enabled = true, isChecked;

        public bool Enabled { get => enabled; set { enabled = value; OnChanged(); } }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public event RibbonControlEventHandler Click;

        internal virtual bool Checkable => false;
        internal bool IsChecked { get => isChecked; set { isChecked = value; OnChanged(); } }

        /// <summary>What a click does in Office: toggle Checked where the control has it, then raise Click.</summary>
        internal void PerformClick()
        {
            if (Checkable)
            {
                IsChecked = !IsChecked;
            }
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonButton : RibbonControl
    {
        public System.Drawing.Image Image { get; set; }
        public bool ShowImage { get; set; }
        public RibbonControlSize ControlSize { get; set; }
    }

    public class RibbonToggleButton : RibbonButton
    {
        internal override bool Checkable => true;
        public bool Checked { get => IsChecked; set => IsChecked = value; }
    }

    public class RibbonCheckBox : RibbonControl
    {
        internal override bool Checkable => true;
        public bool Checked { get => IsChecked; set => IsChecked = value; }
    }

    public class RibbonSeparator : RibbonControl
    {
    }
}
