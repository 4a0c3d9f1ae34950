/*
 * Checks the word-cloud code in two ways. The English stemmer must merge forms of a word when
 * grouping. CloudControl.Arrange must lay out weighted words without overlap or overflow for both
 * layout types. Arrange measures with a Graphics taken from a bitmap the size of the control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;
using zalvitec.WordCloud.Base;
using zalvitec.WordCloud.Base.Controls;
using zalvitec.WordCloud.Base.TextAnalyses.Processing;
using zalvitec.WordCloud.Base.TextAnalyses.Stemmers;

namespace zalvitec.Tests
{
    public class WordCloudTests
    {
        [Fact]
        public void EnglishStemmerMergesWordFormsInGroupByStem()
        {
            var words = new List<IWord>
            {
                new Word("connection", 3), new Word("Connected", 5), new Word("connecting", 1),
                new Word("connections", 2), new Word("ponies", 4), new Word("pony", 1), new Word("data", 7)
            };

            // Three groups are expected. The four "connect" forms (3+5+1+2=11) group under
            // "Connected", the form with the highest count. ponies and pony (4+1=5) group under
            // "ponies". data stays alone at 7.
            var groups = words.GroupByStem(ByLanguageFactory.GetStemmer(Language.EnglishTxt)).ToList();

            Assert.Equal(3, groups.Count);
            var connect = groups.Single(g => g.Text == "Connected");
            Assert.Equal(11, connect.Occurrences);
            Assert.Equal(5, groups.Single(g => g.Text == "ponies").Occurrences);
            Assert.Equal(7, groups.Single(g => g.Text == "data").Occurrences);
        }

        [Fact]
        public void CloudPlacesWordsApartInsideTheControlSizedByWeight()
        {
            // Weights run from 1 to 40, plus a 200-character word of weight 1 that must be left
            // out of the layout.
            var words = Enumerable.Range(1, 40).Select(i => (IWord)new Word("word" + i, i)).ToList();
            words.Add(new Word(new string('w', 200), 1));

            foreach (var layout in new[] { LayoutType.Spiral, LayoutType.Horizontal })
            {
                var control = new CloudControl
                {
                    Width = 600, Height = 400, MinFontSize = 8, MaxFontSize = 40, LayoutType = layout, WeightedWords = words
                };
                using (var bitmap = new Bitmap(600, 400))
                using (var g = Graphics.FromImage(bitmap))
                {
                    var items = control.Arrange(g);
                    var bounds = new RectangleF(0, 0, 600, 400);

                    Assert.True(items.Count > 10);
                    Assert.DoesNotContain(items, i => i.Word.Text.Length == 200);
                    // The first item is the heaviest word (weight 40), drawn at MaxFontSize.
                    Assert.Equal(40, items[0].Font.Size);
                    foreach (var a in items)
                    {
                        Assert.True(bounds.Contains(a.Rectangle));
                        foreach (var b in items.Where(b => b != a))
                        {
                            Assert.False(a.Rectangle.IntersectsWith(b.Rectangle));
                            // A heavier word must get a strictly larger font.
                            if (a.Word.Occurrences > b.Word.Occurrences)
                                Assert.True(a.Font.Size > b.Font.Size);
                        }
                    }
                }
            }
        }
    }
}
