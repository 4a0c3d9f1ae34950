using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using zalvitec.Properties;
using zalvitec.WordCloud.Base.TextAnalyses.Processing;

namespace zalvitec.WordCloud.Base.Controls
{
    public enum LayoutType
    {
        Spiral,
        Horizontal
    }

    public class LayoutItem
    {
        public LayoutItem(IWord word, Font font, RectangleF rectangle)
        {
            Word = word;
            Font = font;
            Rectangle = rectangle;
        }

        public IWord Word { get; }
        public Font Font { get; }
        public RectangleF Rectangle { get; }
    }

    /// <summary>
    /// Draws the words sized by weight and coloured by sentiment band, without overlap.
    /// </summary>
    public class CloudControl : Control
    {
        public IEnumerable<IWord> WeightedWords { get; set; } = new List<IWord>();
        public int MinFontSize { get; set; }
        public int MaxFontSize { get; set; }
        public LayoutType LayoutType { get; set; }

        /// <summary>
        /// Places the words, heaviest first; words that find no room are left out. The caller
        /// disposes the fonts of the returned items.
        /// </summary>
        public IList<LayoutItem> Arrange(Graphics g)
        {
            var words = WeightedWords.OrderByDescending(w => w.Occurrences).ToList();
            var items = new List<LayoutItem>();
            if (words.Count == 0)
                return items;

            int min = words.Last().Occurrences, max = words[0].Occurrences;
            var rows = new List<List<LayoutItem>>();
            float rowsHeight = 0, rowTop = 0, rowWidth = 0;
            foreach (var word in words)
            {
                float t = max == min ? 1 : (word.Occurrences - min) / (float)(max - min);
                var font = new Font(Font.FontFamily, MinFontSize + (MaxFontSize - MinFontSize) * t, Font.Style);
                // Whole pixels keep row arithmetic exact; a third of a line's height keeps neighbours apart.
                SizeF size = Size.Ceiling(g.MeasureString(word.Text, font) + new SizeF(font.Height / 3f, 0));

                if (LayoutType == LayoutType.Spiral)
                {
                    RectangleF? place = FindSpiralPlace(size, items);
                    if (place.HasValue)
                        items.Add(new LayoutItem(word, font, place.Value));
                    else
                        font.Dispose();
                    continue;
                }

                if (rows.Count == 0 || rowWidth + size.Width > Width)
                {
                    if (rowsHeight + size.Height > Height || size.Width > Width)
                    {
                        font.Dispose();
                        continue;
                    }
                    rows.Add(new List<LayoutItem>());
                    rowTop = rowsHeight;
                    rowsHeight += size.Height;
                    rowWidth = 0;
                }
                rows[rows.Count - 1].Add(new LayoutItem(word, font, new RectangleF(rowWidth, rowTop, size.Width, size.Height)));
                rowWidth += size.Width;
            }

            // Centre the rows across and down the control, and each word within its row (its first word is the tallest).
            foreach (var row in rows)
            {
                float dx = (Width - row[row.Count - 1].Rectangle.Right) / 2, dy = (Height - rowsHeight) / 2;
                foreach (var item in row)
                {
                    var r = item.Rectangle;
                    r.Offset(dx, dy + (row[0].Rectangle.Height - r.Height) / 2);
                    items.Add(new LayoutItem(item.Word, item.Font, r));
                }
            }
            return items;
        }

        // Walks an Archimedean spiral (r = 2 * angle) out from the centre until it leaves the control.
        private RectangleF? FindSpiralPlace(SizeF size, List<LayoutItem> placed)
        {
            var bounds = new RectangleF(0, 0, Width, Height);
            double maxRadius = Math.Sqrt(Width * Width + Height * Height) / 2;
            for (double angle = 0; 2 * angle <= maxRadius; angle += 0.1)
            {
                var r = new RectangleF((float)(Width / 2 + 2 * angle * Math.Cos(angle) - size.Width / 2),
                    (float)(Height / 2 + 2 * angle * Math.Sin(angle) - size.Height / 2), size.Width, size.Height);
                if (bounds.Contains(r) && !placed.Any(p => p.Rectangle.IntersectsWith(r)))
                    return r;
            }
            return null;
        }

        private static Color BandColor(int band)
        {
            switch (band)
            {
                case 0:
                    return Utils.ChangeColorBrightness(Settings.Default.NegColor, -0.2f);
                case 1:
                    return Settings.Default.NegColor;
                case 3:
                    return Settings.Default.PosColor;
                case 4:
                    return Utils.ChangeColorBrightness(Settings.Default.PosColor, -0.2f);
                default:
                    return Settings.Default.NeutColor;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
            using (var format = new StringFormat { Alignment = StringAlignment.Center })
            {
                foreach (var item in Arrange(e.Graphics))
                {
                    using (var brush = new SolidBrush(BandColor(item.Word.Sentiment)))
                        e.Graphics.DrawString(item.Word.Text, item.Font, brush, item.Rectangle, format);
                    item.Font.Dispose();
                }
            }
            base.OnPaint(e);
        }
    }
}
