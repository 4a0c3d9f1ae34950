// Stands in for Excel's window and the Office add-in loader: loads the add-in, runs its start-up and shows the
// ribbon, the active sheet with its tabs, the context menus and the custom task panes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    /// <summary>
    /// Loads an add-in assembly, resolving its dependencies from the add-in's own folder, and
    /// writes the given Name=Value settings into its settings class. It then builds the add-in's
    /// start-up object with an ApplicationFactory over a new Excel.Application, calls Start, and
    /// turns the factory's task panes and ribbons into WinForms controls around a virtual grid. The
    /// grid reads and writes cells of the active sheet through one-cell ranges. Any number of the
    /// model's Changed events collapse into one RefreshView posted to the UI thread, which copies
    /// the sheet's state under Application.Sync before drawing. The syncing and Rebinding flags
    /// keep selections that the view makes itself from going back to the model. Clicks from tests,
    /// widgets and menus all go through Run, so an add-in's exception reaches standard error
    /// instead of the caller.
    /// </summary>
    public static class Host
    {
        /// <summary>Creates the window on the calling (UI) thread and runs the add-in's start-up. Settings are "Name=Value".</summary>
        public static HostWindow Load(string addinPath, string csvPath = null, params string[] settings) => new HostWindow(addinPath, csvPath, settings);
    }

    public class HostWindow : Form
    {
        private readonly SheetGrid grid = new SheetGrid();
        private readonly ToolStrip sheetTabs = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden };
        private readonly TabControl ribbon = new TabControl { Dock = DockStyle.Top, Height = 160 };
        private readonly ContextMenuStrip menu = new ContextMenuStrip();
        private readonly Dictionary<string, Control> ribbonWidgets = new Dictionary<string, Control>();
        private readonly Dictionary<FontStyle, Font> fonts = new Dictionary<FontStyle, Font>();
        private Excel.Worksheet shownSheet;
        private Excel.Range shownSelection;
        private int refreshPending;
        private bool syncing;

        internal HostWindow(string addinPath, string csvPath, string[] settings)
        {
            Text = "ExcelStandIn - " + Path.GetFileName(addinPath);
            Size = new Size(1400, 850);
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = grid.AllowUserToResizeRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            grid.RowHeadersWidth = 60;
            grid.ShowCellToolTips = true;
            grid.CellValueNeeded += (s, e) => e.Value = At(e.RowIndex, e.ColumnIndex).Text;
            grid.CellValuePushed += (s, e) => At(e.RowIndex, e.ColumnIndex).Value = Excel.Range.Parse(Convert.ToString(e.Value));
            grid.CellToolTipTextNeeded += (s, e) => e.ToolTipText = e.RowIndex < 0 || e.ColumnIndex < 0 ? null : At(e.RowIndex, e.ColumnIndex).Comment?.Text();
            grid.CellFormatting += GridCellFormatting;
            grid.RowPostPaint += (s, e) => TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), grid.Font, new Rectangle(e.RowBounds.X, e.RowBounds.Y, grid.RowHeadersWidth, e.RowBounds.Height), Color.Black);
            grid.SelectionChanged += GridSelectionChanged;
            grid.CellMouseDown += GridCellMouseDown;
            grid.RightMouseDown += GridCellMouseDown;
            CreateHandle();

            Application = new Excel.Application { Ui = this };
            if (csvPath != null)
            {
                LoadCsv(Application.Active, csvPath);
            }
            // Office gives an add-in its own folder to load its dependencies from.
            string addinFolder = Path.GetDirectoryName(Path.GetFullPath(addinPath));
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string dependency = Path.Combine(addinFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(dependency) ? Assembly.LoadFrom(dependency) : null;
            };
            Assembly addin = Assembly.LoadFrom(addinPath);
            ApplySettings(addin, settings);
            var factory = new Microsoft.Office.Tools.Excel.ApplicationFactory(Application);
            Type type = addin.GetTypes().First(t => t.IsDefined(typeof(StartupObjectAttribute), false));
            AddIn = (AddInBase)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { factory, null }, null);
            AddIn.Start();

            Controls.Add(grid);
            Controls.Add(sheetTabs);
            factory.Panes.List.ForEach(AddPane);
            factory.Ribbons.Ribbons.ForEach(AddRibbon);
            Controls.Add(ribbon);
            Application.Changed += ScheduleRefresh;
            FormClosed += (s, e) => Run(AddIn.Stop);
            RefreshView();
        }

        public Excel.Application Application { get; }
        public AddInBase AddIn { get; }

        /// <summary>The button or check box shown for the ribbon control of that Name.</summary>
        public Control GetRibbonWidget(string controlName) => ribbonWidgets[controlName];

        public void ClickRibbon(string controlName) => Press((RibbonControl)ribbonWidgets[controlName].Tag);

        public void SelectRange(string address) => ((Excel.Worksheet)Application.ActiveSheet).Range[address].Select();

        public void ClickContextMenu(string caption, string commandBar = "Cell")
        {
            Press(Application.CommandBars[commandBar].Controls.Cast<CommandBarControl>().First(c => c.Caption == caption));
        }

        private static void Press(RibbonControl control)
        {
            if (control.Enabled)
            {
                Run(control.PerformClick);
            }
        }

        /// <summary>
        /// Only a CommandBarButton does anything when pressed. Other command bar controls do
        /// nothing here, unlike Excel, where a popup control opens its submenu.
        /// </summary>
        private static void Press(CommandBarControl control) => Run(() => (control as CommandBarButton)?.OnClick());

        /// <summary>Office does not crash on an add-in's exception; it reports it.</summary>
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
        }

        private void OnUi(Action action)
        {
            if (InvokeRequired) BeginInvoke(action);
            else action();
        }

        private static void ApplySettings(Assembly addin, string[] settings)
        {
            Type type = addin.GetTypes().First(t => t.IsSubclassOf(typeof(ApplicationSettingsBase)));
            var store = (ApplicationSettingsBase)type.GetProperty("Default", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            // Mono's settings provider saves a setting still at its default as an empty value, which
            // reads back as "" or Color.Empty: marking every value as set before a save keeps them.
            store.SettingsSaving += (s, e) =>
            {
                foreach (SettingsPropertyValue value in store.PropertyValues)
                {
                    value.PropertyValue = value.PropertyValue;
                }
            };
            foreach (string setting in settings)
            {
                int i = setting.IndexOf('=');
                string name = setting.Substring(0, i);
                store[name] = TypeDescriptor.GetConverter(store.Properties[name].PropertyType).ConvertFromInvariantString(setting.Substring(i + 1));
            }
        }

        private static void LoadCsv(Excel.Worksheet sheet, string path)
        {
            string[] lines = File.ReadAllLines(path);
            for (int r = 0; r < lines.Length; r++)
            {
                MatchCollection fields = Regex.Matches(lines[r], "(?<=^|,)(\"(?:[^\"]|\"\")*\"|[^,]*)");
                for (int c = 0; c < fields.Count; c++)
                {
                    string field = fields[c].Value;
                    if (field.StartsWith("\""))
                    {
                        field = field.Substring(1, field.Length - 2).Replace("\"\"", "\"");
                    }
                    sheet.Cells[r + 1, c + 1] = Excel.Range.Parse(field);
                }
            }
        }

        private void AddRibbon(RibbonBase ribbonBase)
        {
            ribbonBase.RibbonUI.TabActivated += id => OnUi(() => ribbon.SelectedTab = ribbon.TabPages[id] ?? ribbon.SelectedTab);
            foreach (RibbonTab tab in ribbonBase.Tabs)
            {
                var page = new TabPage(tab.Label) { Name = tab.Name };
                var groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
                page.Controls.Add(groups);
                ribbon.TabPages.Add(page);
                foreach (RibbonGroup group in tab.Groups)
                {
                    var items = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
                    items.Controls.AddRange(group.Items.Select(CreateWidget).Where(w => w != null).ToArray());
                    var box = new GroupBox { Text = group.Label, Height = 108 };
                    box.Controls.Add(items);
                    groups.Controls.Add(box);
                    items.PerformLayout();
                    box.Width = items.Controls.Cast<Control>().Select(c => c.Right).DefaultIfEmpty().Max() + 16;
                }
            }
        }

        private Control CreateWidget(RibbonControl item)
        {
            ButtonBase widget;
            // Only check boxes, toggle buttons and buttons get a widget. Excel also shows the
            // ribbon's other controls, such as drop-downs, edit boxes, galleries and labels; here
            // they leave no widget, and so no entry for GetRibbonWidget.
            if (item is RibbonCheckBox) widget = new CheckBox { AutoCheck = false, AutoSize = true };
            else if (item is RibbonToggleButton) widget = new CheckBox { AutoCheck = false, Appearance = Appearance.Button, TextAlign = ContentAlignment.BottomCenter };
            else if (item is RibbonButton) widget = new Button { TextAlign = ContentAlignment.BottomCenter };
            else return null;
            if (item is RibbonButton button)
            {
                bool large = button.ControlSize == RibbonControlSize.RibbonControlSizeLarge;
                widget.Size = large ? new Size(92, 80) : new Size(120, 24);
                if (button.ShowImage && button.Image != null)
                {
                    widget.Image = new Bitmap(button.Image, large ? 32 : 16, large ? 32 : 16);
                    widget.TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
                }
            }
            widget.Name = item.Name;
            widget.Tag = item;
            Action follow = () =>
            {
                widget.Text = item.Label;
                widget.Enabled = item.Enabled;
                if (widget is CheckBox box) box.Checked = item.IsChecked;
            };
            follow();
            item.Changed += () => OnUi(follow);
            widget.Click += (s, e) => Press(item);
            ribbonWidgets[item.Name] = widget;
            return widget;
        }

        private void AddPane(CustomTaskPane pane)
        {
            var dock = new Panel();
            pane.Control.Dock = DockStyle.Fill;
            dock.Controls.Add(pane.Control);
            dock.Controls.Add(new Label { Text = pane.Title, Dock = DockStyle.Top, Font = new Font(Font, FontStyle.Bold) });
            Controls.Add(dock);
            Action follow = () =>
            {
                dock.Visible = pane.Visible;
                switch (pane.DockPosition)
                {
                    case MsoCTPDockPosition.msoCTPDockPositionLeft:
                        dock.Dock = DockStyle.Left;
                        dock.Width = pane.Width;
                        break;
                    case MsoCTPDockPosition.msoCTPDockPositionTop:
                        dock.Dock = DockStyle.Top;
                        dock.Height = pane.Height;
                        break;
                    case MsoCTPDockPosition.msoCTPDockPositionBottom:
                        dock.Dock = DockStyle.Bottom;
                        dock.Height = pane.Height;
                        break;
                    // A floating pane is docked on the right here, whereas Excel shows a pane in
                    // the floating position as a separate window.
                    default:
                        dock.Dock = DockStyle.Right;
                        dock.Width = pane.Width;
                        break;
                }
            };
            follow();
            pane.Changed += () => OnUi(follow);
        }

        /// <summary>The model changes from any thread; the window catches up once per batch of changes.</summary>
        private void ScheduleRefresh()
        {
            if (Interlocked.Exchange(ref refreshPending, 1) == 0)
            {
                BeginInvoke((Action)RefreshView);
            }
        }

        private void RefreshView()
        {
            Interlocked.Exchange(ref refreshPending, 0);
            Excel.Range selection;
            int rows, columns;
            double[] widths;
            Excel.Shape[] pictures;
            lock (Application.Sync)
            {
                shownSheet = Application.Active;
                // Only shapes that hold picture bytes are drawn, while Excel also draws its other
                // shapes, such as charts and text boxes.
                pictures = shownSheet.Shapes.Cast<Excel.Shape>().Where(p => p.Picture != null).ToArray();
                selection = shownSheet.Sel;
                // The grid shows the used rows plus 20 (at least 100) and the columns up to the
                // last used or sized one plus 2 (at least 26), not Excel's full 1,048,576 rows and
                // 16,384 columns. For example, data down to row 90 gives 110 rows.
                rows = Math.Max(shownSheet.CellMap.Keys.Select(k => k.Item1).DefaultIfEmpty().Max() + 20, 100);
                columns = Math.Max(shownSheet.CellMap.Keys.Select(k => k.Item2).Concat(shownSheet.Widths.Keys).DefaultIfEmpty().Max() + 2, 26);
                widths = Enumerable.Range(1, columns).Select(c => shownSheet.Widths.TryGetValue(c, out double w) ? w : 8.43).ToArray();
            }
            syncing = true;
            while (grid.ColumnCount < columns)
            {
                grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = ColumnName(grid.ColumnCount + 1), SortMode = DataGridViewColumnSortMode.NotSortable });
            }
            bool reselect = selection != shownSelection || grid.RowCount != rows;
            if (grid.RowCount != rows)
            {
                grid.RowCount = rows;
            }
            for (int c = 0; c < columns; c++)
            {
                grid.Columns[c].Width = (int)(widths[c] * 7 + 5);
            }
            if (reselect)
            {
                ShowSelection(selection);
            }
            syncing = false;
            grid.Invalidate();

            // Pictures lie over the grid at their place on the sheet.
            foreach (var shown in grid.Controls.OfType<PictureBox>().ToList())
            {
                shown.Image.Dispose();
                shown.Dispose();
            }
            foreach (var picture in pictures)
            {
                grid.Controls.Add(new PictureBox
                {
                    Bounds = new Rectangle(grid.RowHeadersWidth + (int)picture.Left, grid.ColumnHeadersHeight + (int)picture.Top, (int)picture.Width, (int)picture.Height),
                    Image = Image.FromStream(new MemoryStream(picture.Picture)),
                    SizeMode = PictureBoxSizeMode.Zoom
                });
            }

            sheetTabs.Items.Clear();
            foreach (Excel.Worksheet sheet in Application.Sheets)
            {
                var tab = new ToolStripButton(sheet.Name) { Checked = sheet == shownSheet };
                tab.Click += (s, e) => sheet.Activate();
                sheetTabs.Items.Add(tab);
            }
        }

        private void ShowSelection(Excel.Range selection)
        {
            shownSelection = selection;
            grid.ClearSelection();
            if (selection.R1 <= grid.RowCount && selection.C1 <= grid.ColumnCount)
            {
                grid.CurrentCell = grid[selection.C1 - 1, selection.R1 - 1];
            }
            for (int r = selection.R1; r <= Math.Min(selection.R2, grid.RowCount); r++)
            {
                for (int c = selection.C1; c <= Math.Min(selection.C2, grid.ColumnCount); c++)
                {
                    grid[c - 1, r - 1].Selected = true;
                }
            }
        }

        /// <summary>A selection across the whole grid width or height stands for entire rows or columns.</summary>
        private void GridSelectionChanged(object sender, EventArgs e)
        {
            if (grid.Rebinding)
            {
                shownSelection = null;
                ScheduleRefresh();
            }
            if (syncing || grid.Rebinding || Disposing || grid.SelectedCells.Count == 0)
            {
                return;
            }
            var cells = grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            int r1 = cells.Min(c => c.RowIndex) + 1, c1 = cells.Min(c => c.ColumnIndex) + 1, r2 = cells.Max(c => c.RowIndex) + 1, c2 = cells.Max(c => c.ColumnIndex) + 1;
            shownSelection = new Excel.Range(shownSheet, r1, c1, r1 == 1 && r2 == grid.RowCount ? Excel.Worksheet.MaxRow : r2, c1 == 1 && c2 == grid.ColumnCount ? Excel.Worksheet.MaxCol : c2);
            shownSelection.Select();
        }

        /// <summary>Column headers select columns; a right-click opens the "Cell", "Row" or "Column" context menu.</summary>
        private void GridCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            int r = e.RowIndex + 1, c = e.ColumnIndex + 1;
            if (r == 0 && c == 0)
            {
                return;
            }
            string bar = c == 0 ? "Row" : r == 0 ? "Column" : "Cell";
            Excel.Range target = bar == "Row" ? new Excel.Range(shownSheet, r, 1, r, Excel.Worksheet.MaxCol)
                : bar == "Column" ? new Excel.Range(shownSheet, 1, c, Excel.Worksheet.MaxRow, c) : At(e.RowIndex, e.ColumnIndex);
            if ((bar == "Column" || e.Button == MouseButtons.Right) && !(shownSelection.Contains((target.R1, target.C1)) && shownSelection.Contains((target.R2, target.C2))))
            {
                target.Select();
                RefreshView();
            }
            if (e.Button == MouseButtons.Right)
            {
                menu.Items.Clear();
                foreach (CommandBarControl control in Application.CommandBars[bar].Controls)
                {
                    menu.Items.Add(control.Caption, null, (s, a) => Press(control));
                }
                menu.Show(grid, grid.PointToClient(Cursor.Position));
            }
        }

        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            Excel.Range cell = At(e.RowIndex, e.ColumnIndex);
            object fill = cell.Interior.Color, color = cell.Font.Color, align = cell.HorizontalAlignment;
            if (fill != null) e.CellStyle.BackColor = ColorTranslator.FromOle(Convert.ToInt32(fill));
            if (color != null) e.CellStyle.ForeColor = ColorTranslator.FromOle(Convert.ToInt32(color));
            FontStyle style = (true.Equals(cell.Font.Bold) ? FontStyle.Bold : FontStyle.Regular) | (true.Equals(cell.Font.Italic) ? FontStyle.Italic : FontStyle.Regular);
            if (style != FontStyle.Regular)
            {
                if (!fonts.TryGetValue(style, out Font font)) fonts[style] = font = new Font(grid.Font, style);
                e.CellStyle.Font = font;
            }
            // Only centering is read from the horizontal alignment: any other set alignment shows
            // left-aligned, and unset numbers show right-aligned, while Excel honours right
            // alignment and its other kinds. Borders and font sizes are not drawn either.
            bool center = Equals(align, Excel.XlHAlign.xlHAlignCenter);
            bool right = align == null && cell.Value is double;
            e.CellStyle.Alignment = center ? DataGridViewContentAlignment.MiddleCenter : right ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
            e.CellStyle.WrapMode = true.Equals(cell.WrapText) ? DataGridViewTriState.True : DataGridViewTriState.False;
        }

        private Excel.Range At(int row, int column) => new Excel.Range(shownSheet, row + 1, column + 1, row + 1, column + 1);

        /// <summary>A grid that tells when it resets its own current cell (on handle creation and rebinding).</summary>
        private class SheetGrid : DataGridView
        {
            internal bool Rebinding;

            protected override void OnHandleCreated(EventArgs e) => Rebind(() => base.OnHandleCreated(e));

            protected override void OnBindingContextChanged(EventArgs e) => Rebind(() => base.OnBindingContextChanged(e));

            internal event DataGridViewCellMouseEventHandler RightMouseDown;

            /// <summary>Mono raises CellMouseDown for cells only, after it has moved the selection: a right-click,
            /// on a cell or a header, goes to the host alone, which keeps a selection that holds what was clicked.</summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                HitTestInfo hit = HitTest(e.X, e.Y);
                if (e.Button == MouseButtons.Right) RightMouseDown?.Invoke(this, new DataGridViewCellMouseEventArgs(hit.ColumnIndex, hit.RowIndex, e.X, e.Y, e));
                else base.OnMouseDown(e);
            }

            private void Rebind(Action action)
            {
                Rebinding = true;
                action();
                Rebinding = false;
            }
        }

        private static string ColumnName(int n) => n == 0 ? "" : ColumnName((n - 1) / 26) + (char)('A' + (n - 1) % 26);
    }
}
