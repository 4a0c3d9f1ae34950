// Stands in for the Office shared library (Microsoft.Office.Core): context-menu command bars and shared enums.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1 }
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoCTrue = 1 }
    public enum MsoCTPDockPosition { msoCTPDockPositionLeft = 0, msoCTPDockPositionTop = 1, msoCTPDockPositionRight = 2, msoCTPDockPositionBottom = 3, msoCTPDockPositionFloating = 4 }
    public enum MsoCTPDockPositionRestrict { msoCTPDockPositionRestrictNone = 0 }
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>The context menus of cells, row headers and column headers.</summary>
    public class CommandBars
    {
        private readonly List<CommandBar> bars = new[] { "Cell", "Row", "Column" }.Select(n => new CommandBar(n)).ToList();

        public CommandBar this[object Index] => bars.First(b => b.Name == (string)Index);
    }

    public class CommandBar
    {
        internal CommandBar(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> list = new List<CommandBarControl>();

        public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
        {
            CommandBarControl control = Type is MsoControlType.msoControlButton ? new CommandBarButton() : new CommandBarControl();
            list.Insert(Before == null || Before is Missing ? list.Count : System.Convert.ToInt32(Before) - 1, control);
            return control;
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class CommandBarControl
    {
        public string Caption { get; set; }
        public string Tag { get; set; }
    }

    public class CommandBarButton : CommandBarControl
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        internal void OnClick()
        {
            bool cancelDefault = false;
            Click?.Invoke(this, ref cancelDefault);
        }
    }
}
