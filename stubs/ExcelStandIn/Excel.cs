// Stands in for Excel's object model (Microsoft.Office.Interop.Excel): one in-memory workbook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);

    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131 }
    public enum XlInsertShiftDirection { xlShiftDown = -4121 }
    public enum XlAutoFilterOperator { xlAnd = 1 }
    public enum XlPasteType { xlPasteAll = -4104 }

    public class Application
    {
        internal readonly object Sync = new object();
        internal ISynchronizeInvoke Ui;
        internal Worksheet Active;
        internal event Action Changed;

        public Application()
        {
            Sheets = new Sheets(this);
            Sheets.Add();
        }

        public Sheets Sheets { get; }
        public dynamic ActiveSheet { get { lock (Sync) return Active; } }
        public dynamic Selection { get { lock (Sync) return Active.Sel; } }
        public object ActiveWindow { get; } = new object();
        public CommandBars CommandBars { get; } = new CommandBars();
        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;

        internal void OnChanged() => Changed?.Invoke();

        // Excel raises its events on its own thread, whichever thread made the change.
        internal void OnSelectionChange(Worksheet sheet, Range target)
        {
            OnChanged();
            Action raise = () => SheetSelectionChange?.Invoke(sheet, target);
            if (Ui != null && Ui.InvokeRequired) Ui.BeginInvoke(raise, null);
            else raise();
        }
    }

    public class Sheets : IEnumerable
    {
        private readonly Application app;
        private readonly List<Worksheet> list = new List<Worksheet>();
        private int added;

        internal Sheets(Application app)
        {
            this.app = app;
        }

        public int Count { get { lock (app.Sync) return list.Count; } }

        public dynamic this[object Index]
        {
            get
            {
                lock (app.Sync)
                {
                    return Index is string name ? list.First(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) : list[Convert.ToInt32(Index) - 1];
                }
            }
        }

        public dynamic Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            Worksheet sheet;
            lock (app.Sync)
            {
                string name;
                do
                {
                    name = "Sheet" + ++added;
                }
                while (list.Any(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase)));
                sheet = new Worksheet(app, name);
                int i = After is Worksheet a ? list.IndexOf(a) + 1 : list.IndexOf(Before as Worksheet ?? app.Active);
                list.Insert(Math.Max(i, 0), sheet);
                app.Active = sheet;
            }
            app.OnChanged();
            return sheet;
        }

        public IEnumerator GetEnumerator()
        {
            lock (app.Sync) return list.ToList().GetEnumerator();
        }
    }

    public class Worksheet
    {
        internal const int MaxRow = 1048576, MaxCol = 16384;
        internal readonly Application App;
        internal readonly Dictionary<(int, int), Cell> CellMap = new Dictionary<(int, int), Cell>();
        internal readonly Dictionary<int, double> Widths = new Dictionary<int, double>();
        internal readonly HashSet<int> HiddenRows = new HashSet<int>();
        internal readonly List<Range> Merged = new List<Range>();
        internal readonly ChartObjects Charts;
        internal Range Filter;
        internal Range Sel;
        private string name;

        internal Worksheet(Application app, string name)
        {
            App = app;
            this.name = name;
            Charts = new ChartObjects(app);
            Shapes = new Shapes(app);
            Sel = new Range(this, 1, 1, 1, 1);
        }

        public string Name
        {
            get => name;
            set
            {
                lock (App.Sync)
                {
                    if (value.Length > 31 || ((IEnumerable)App.Sheets).Cast<Worksheet>().Any(s => s != this && s.Name.Equals(value, StringComparison.OrdinalIgnoreCase)))
                    {
                        throw new COMException("That sheet name is taken or too long: " + value);
                    }
                    name = value;
                }
                App.OnChanged();
            }
        }

        public Range Cells => new Range(this, 1, 1, MaxRow, MaxCol);
        public SheetRange Range => new SheetRange(this);
        public Shapes Shapes { get; }

        public Range get_Range(object Cell1, object Cell2 = null) => Range[Cell1, Cell2];

        public object ChartObjects(object Index = null) => Charts;

        public void Activate()
        {
            lock (App.Sync) App.Active = this;
            App.OnChanged();
        }

        internal Cell Get(int row, int column, bool create)
        {
            if (!CellMap.TryGetValue((row, column), out Cell cell) && create)
            {
                CellMap[(row, column)] = cell = new Cell();
            }
            return cell;
        }
    }

    /// <summary>What Worksheet.Range returns: ranges by address ("A1", "A1:J3") or by two corners.</summary>
    public class SheetRange
    {
        private readonly Worksheet sheet;

        internal SheetRange(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[object Cell1, object Cell2 = null]
        {
            get
            {
                Range a = Corner(Cell1), b = Cell2 == null || Cell2 is Missing ? a : Corner(Cell2);
                return new Range(sheet, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2));
            }
        }

        private Range Corner(object cell)
        {
            if (cell is Range r)
            {
                return r;
            }
            string[] parts = ((string)cell).Replace("$", "").ToUpperInvariant().Split(':');
            Range first = Cell(parts[0]), last = Cell(parts[parts.Length - 1]);
            return new Range(sheet, first.R1, first.C1, last.R1, last.C1);
        }

        private Range Cell(string address)
        {
            int i = 0, column = 0;
            for (; char.IsLetter(address[i]); i++)
            {
                column = column * 26 + address[i] - 'A' + 1;
            }
            int row = int.Parse(address.Substring(i));
            return new Range(sheet, row, column, row, column);
        }
    }

    internal class Cell
    {
        public object Value, NumberFormat, Bold, Italic, Size, FontColor, Color, HAlign, WrapText;
        public Comment Comment;

        public void ClearFormats()
        {
            NumberFormat = Bold = Italic = Size = FontColor = Color = HAlign = WrapText = null;
        }
    }

    public class Range : IEnumerable
    {
        internal readonly Worksheet Sheet;
        internal int R1, C1, R2, C2;

        internal Range(Worksheet sheet, int r1, int c1, int r2, int c2)
        {
            Sheet = sheet;
            R1 = r1;
            C1 = c1;
            R2 = r2;
            C2 = c2;
        }

        private Application App => Sheet.App;

        public int Row => R1;
        public int Column => C1;
        public int Count => (int)Math.Min((long)(R2 - R1 + 1) * (C2 - C1 + 1), int.MaxValue);
        public Range Cells => this;
        public Range Rows => this;
        public Range EntireRow => new Range(Sheet, R1, 1, R2, Worksheet.MaxCol);
        public Font Font => new Font(new CellSet(this));
        public Interior Interior => new Interior(new CellSet(this));
        // Excel takes only its own XlHAlign constants here; another enum's value fails as in Excel.
        public object HorizontalAlignment
        {
            get => Read(c => c.HAlign);
            set
            {
                if (!(value is XlHAlign))
                    throw new COMException("Unable to set the HorizontalAlignment property of the Range class");
                Write(c => c.HAlign = value);
            }
        }
        public object NumberFormat { get => Read(c => c.NumberFormat); set => Write(c => c.NumberFormat = value); }
        public object WrapText { get => Read(c => c.WrapText); set => Write(c => c.WrapText = value); }
        public Comment Comment => (Comment)Read(c => c.Comment);

        public object Value
        {
            get
            {
                lock (App.Sync)
                {
                    if (R1 == R2 && C1 == C2)
                    {
                        return Sheet.Get(R1, C1, false)?.Value;
                    }
                    Array values = Array.CreateInstance(typeof(object), new[] { R2 - R1 + 1, C2 - C1 + 1 }, new[] { 1, 1 });
                    foreach (var kv in Sheet.CellMap.Where(kv => Contains(kv.Key)))
                    {
                        values.SetValue(kv.Value.Value, kv.Key.Item1 - R1 + 1, kv.Key.Item2 - C1 + 1);
                    }
                    return values;
                }
            }
            set
            {
                // Excel keeps numbers as doubles.
                object v = value is IConvertible n && n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal ? n.ToDouble(null) : value;
                Write(c => c.Value = v, true);
            }
        }

        public string Text
        {
            get
            {
                lock (App.Sync)
                {
                    Cell c = Sheet.Get(R1, C1, false);
                    if (c?.Value == null)
                    {
                        return "";
                    }
                    return c.NumberFormat is string format && c.Value is double d ? d.ToString(format) : Convert.ToString(c.Value);
                }
            }
        }

        public bool Hidden
        {
            get { lock (App.Sync) return Enumerable.Range(R1, R2 - R1 + 1).All(Sheet.HiddenRows.Contains); }
            set
            {
                lock (App.Sync)
                {
                    for (int r = R1; r <= R2; r++)
                    {
                        if (value) Sheet.HiddenRows.Add(r);
                        else Sheet.HiddenRows.Remove(r);
                    }
                }
                App.OnChanged();
            }
        }

        public object ColumnWidth
        {
            get { lock (App.Sync) return Sheet.Widths.TryGetValue(C1, out double w) ? w : 8.43; }
            set
            {
                lock (App.Sync)
                {
                    for (int c = C1; c <= C2; c++)
                    {
                        Sheet.Widths[c] = Convert.ToDouble(value);
                    }
                }
                App.OnChanged();
            }
        }

        /// <summary>[1, 1] is the top-left cell; a missing row stays on this row; one index counts cells row by row.</summary>
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get => At(RowIndex, ColumnIndex);
            set => At(RowIndex, ColumnIndex).Value = value;
        }

        private Range At(object rowIndex, object columnIndex)
        {
            int row, column;
            if (IsMissing(columnIndex))
            {
                int i = Convert.ToInt32(rowIndex) - 1, width = C2 - C1 + 1;
                row = R1 + i / width;
                column = C1 + i % width;
            }
            else
            {
                row = R1 + (IsMissing(rowIndex) ? 0 : Convert.ToInt32(rowIndex) - 1);
                column = C1 + Convert.ToInt32(columnIndex) - 1;
            }
            return new Range(Sheet, row, column, row, column);
        }

        public IEnumerator GetEnumerator()
        {
            for (int r = R1; r <= R2; r++)
            {
                for (int c = C1; c <= C2; c++)
                {
                    yield return new Range(Sheet, r, c, r, c);
                }
            }
        }

        public void set_Value(object RangeValueDataType, object value) => Value = value;

        public void Merge(object Across = null)
        {
            lock (App.Sync)
            {
                IEnumerable<Range> areas = Across is bool across && across ? Enumerable.Range(R1, R2 - R1 + 1).Select(r => new Range(Sheet, r, C1, r, C2)) : new[] { new Range(Sheet, R1, C1, R2, C2) };
                foreach (Range area in areas)
                {
                    Sheet.Merged.RemoveAll(area.Intersects);
                    Sheet.Merged.Add(area);
                    foreach (var kv in Sheet.CellMap.Where(kv => area.Contains(kv.Key) && kv.Key != (area.R1, area.C1)))
                    {
                        kv.Value.Value = null;
                    }
                }
            }
            App.OnChanged();
        }

        public Comment AddComment(object Text = null)
        {
            var comment = new Comment(Convert.ToString(Text));
            lock (App.Sync)
            {
                Cell cell = Sheet.Get(R1, C1, true);
                if (cell.Comment != null)
                {
                    throw new COMException("The cell already has a comment.");
                }
                cell.Comment = comment;
            }
            App.OnChanged();
            return comment;
        }

        public void ClearContents() => Clear(c => c.Value = null);

        public void ClearComments() => Clear(c => c.Comment = null);

        public void ClearFormats()
        {
            lock (App.Sync) Sheet.Merged.RemoveAll(Intersects);
            Clear(c => c.ClearFormats());
        }

        public void Select()
        {
            lock (App.Sync)
            {
                Sheet.Sel = this;
                App.Active = Sheet;
            }
            App.OnSelectionChange(Sheet, this);
        }

        public void Activate() => Select();

        public void AutoFilter(object Field = null, object Criteria1 = null, XlAutoFilterOperator Operator = XlAutoFilterOperator.xlAnd, object Criteria2 = null, object VisibleDropDown = null)
        {
            lock (App.Sync) Sheet.Filter = this;
            App.OnChanged();
        }

        /// <summary>Shifts the cells of these columns, from the top row on, down by the row count.</summary>
        public void Insert(object Shift = null, object CopyOrigin = null)
        {
            int n = R2 - R1 + 1;
            Func<(int, int), bool> moves = k => k.Item2 >= C1 && k.Item2 <= C2 && k.Item1 >= R1;
            lock (App.Sync)
            {
                var moved = Sheet.CellMap.Where(kv => moves(kv.Key)).ToList();
                moved.ForEach(kv => Sheet.CellMap.Remove(kv.Key));
                moved.ForEach(kv => Sheet.CellMap[(kv.Key.Item1 + n, kv.Key.Item2)] = kv.Value);
                IEnumerable<Range> refs = Sheet.Charts.List.SelectMany(o => o.Chart.SeriesList).SelectMany(s => new[] { s.Values, s.XValues }).OfType<Range>();
                foreach (Range r in Sheet.Merged.Concat(refs).Distinct().Where(r => r.Sheet == Sheet && moves((r.R1, r.C1)) && r.C2 <= C2).ToList())
                {
                    r.R1 += n;
                    r.R2 += n;
                }
            }
            App.OnChanged();
        }

        /// <summary>Writes the clipboard's tab-separated text from the top-left cell and selects what was written.</summary>
        public void PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll)
        {
            string text = System.Windows.Forms.Clipboard.GetText();
            if (text == "")
            {
                throw new COMException("PasteSpecial method of Range class failed");
            }
            string[] lines = text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            int width = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split('\t');
                width = Math.Max(width, fields.Length);
                for (int j = 0; j < fields.Length; j++)
                {
                    new Range(Sheet, R1 + i, C1 + j, R1 + i, C1 + j).Value = Parse(fields[j]);
                }
            }
            new Range(Sheet, R1, C1, R1 + lines.Length - 1, C1 + width - 1).Select();
        }

        /// <summary>Typed or pasted text: numbers become doubles, as Excel does.</summary>
        internal static object Parse(string text)
        {
            if (text == "")
            {
                return null;
            }
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double d) ? (object)d : text;
        }

        internal object Read(Func<Cell, object> read)
        {
            lock (App.Sync)
            {
                Cell c = Sheet.Get(R1, C1, false);
                return c == null ? null : read(c);
            }
        }

        internal void Write(Action<Cell> write, bool skipMergedTails = false)
        {
            lock (App.Sync)
            {
                for (int r = R1; r <= R2; r++)
                {
                    for (int c = C1; c <= C2; c++)
                    {
                        if (!skipMergedTails || !Sheet.Merged.Any(m => m.Contains((r, c)) && (m.R1, m.C1) != (r, c)))
                        {
                            write(Sheet.Get(r, c, true));
                        }
                    }
                }
            }
            App.OnChanged();
        }

        private void Clear(Action<Cell> clear)
        {
            lock (App.Sync)
            {
                foreach (var kv in Sheet.CellMap.Where(kv => Contains(kv.Key)))
                {
                    clear(kv.Value);
                }
            }
            App.OnChanged();
        }

        internal bool Contains((int, int) cell) => cell.Item1 >= R1 && cell.Item1 <= R2 && cell.Item2 >= C1 && cell.Item2 <= C2;

        private bool Intersects(Range o) => R1 <= o.R2 && o.R1 <= R2 && C1 <= o.C2 && o.C1 <= C2;

        private static bool IsMissing(object o) => o == null || o is Missing;
    }

    /// <summary>The cells a Font or Interior applies to: a range's cells, or a chart part's own format.</summary>
    internal class CellSet
    {
        private readonly Range range;
        private readonly Cell own = new Cell();

        internal CellSet(Range range = null)
        {
            this.range = range;
        }

        internal object Get(Func<Cell, object> read) => range == null ? read(own) : range.Read(read);

        internal void Set(Action<Cell> write)
        {
            if (range == null) write(own);
            else range.Write(write);
        }
    }

    public class Font
    {
        private readonly CellSet cells;

        internal Font(CellSet cells)
        {
            this.cells = cells;
        }

        public object Bold { get => cells.Get(c => c.Bold); set => cells.Set(c => c.Bold = value); }
        public object Italic { get => cells.Get(c => c.Italic); set => cells.Set(c => c.Italic = value); }
        public object Size { get => cells.Get(c => c.Size); set => cells.Set(c => c.Size = value); }
        public object Color { get => cells.Get(c => c.FontColor); set => cells.Set(c => c.FontColor = value); }
    }

    public class Interior
    {
        private readonly CellSet cells;

        internal Interior(CellSet cells)
        {
            this.cells = cells;
        }

        public object Color { get => cells.Get(c => c.Color); set => cells.Set(c => c.Color = value); }
    }

    public class Comment
    {
        private readonly string text;

        internal Comment(string text)
        {
            this.text = text;
        }

        public Shape Shape { get; } = new Shape(null);

        public string Text() => text;
    }

    public class TextFrame
    {
        public bool AutoSize { get; set; }
    }

    public class Shape
    {
        private readonly Shapes owner;

        internal Shape(Shapes owner)
        {
            this.owner = owner;
        }

        // The picture's bytes: a picture added with LinkToFile off lives in the workbook.
        public byte[] Picture { get; internal set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public TextFrame TextFrame { get; } = new TextFrame();

        public void Delete() => owner?.Remove(this);
    }

    public class Shapes : IEnumerable
    {
        private readonly Application app;
        private readonly List<Shape> list = new List<Shape>();

        internal Shapes(Application app)
        {
            this.app = app;
        }

        public int Count { get { lock (app.Sync) return list.Count; } }

        public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            var shape = new Shape(this) { Picture = System.IO.File.ReadAllBytes(Filename), Left = Left, Top = Top, Width = Width, Height = Height };
            lock (app.Sync) list.Add(shape);
            app.OnChanged();
            return shape;
        }

        internal void Remove(Shape shape)
        {
            lock (app.Sync) list.Remove(shape);
            app.OnChanged();
        }

        public IEnumerator GetEnumerator()
        {
            lock (app.Sync) return list.ToList().GetEnumerator();
        }
    }
}
