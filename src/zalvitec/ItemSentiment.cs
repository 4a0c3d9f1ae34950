/*
 * Plain data holder for one item: its name, source text, type, sentiment label and display string,
 * with the score kept both as text and as a double.
 */
using System;

namespace zalvitec
{
    public class ItemSentiment
    {
        public string Name { get; set; }
        public string SourceText { get; set; }
        public string SentenceSentimentDisplayString { get; set; }
        public string Type { get; set; }
        public string Sentiment { get; set; }
        public string ScoreStr { get; set; }
        public double Score { get; set; }
    }
}
