using System.Collections.Generic;
using System.Linq;

namespace zalvitec.WordCloud.Base.TextAnalyses.Processing
{
    public interface IWord
    {
        string Text { get; }
        int Occurrences { get; set; }
        // Sentiment band: 0 strong negative, 2 neutral, 4 strong positive.
        int Sentiment { get; }
        double SentimentValue { get; }
    }

    public class Word : IWord
    {
        public Word(string text, int occurrences) : this(text, occurrences, 2, 0)
        {
        }

        public Word(string text, int occurrences, int score, double sentimentValue)
        {
            Text = text;
            Occurrences = occurrences;
            Sentiment = score;
            SentimentValue = sentimentValue;
        }

        public string Text { get; }
        public int Occurrences { get; set; }
        public int Sentiment { get; }
        public double SentimentValue { get; }
    }

    /// <summary>
    /// Words sharing a stem; it counts their occurrences together and shows its most frequent word.
    /// </summary>
    public class WordGroup : IWord
    {
        private readonly IWord representative;

        public WordGroup(string stem, IEnumerable<IWord> words)
        {
            var list = words.ToList();
            representative = list.OrderByDescending(w => w.Occurrences).First();
            Occurrences = list.Sum(w => w.Occurrences);
        }

        public string Text => representative.Text;
        public int Occurrences { get; set; }
        public int Sentiment => representative.Sentiment;
        public double SentimentValue => representative.SentimentValue;
    }
}
