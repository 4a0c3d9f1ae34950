/*
 * Describes one numbered sentence: its text, its sentiment result, value and polarity, a relevance
 * figure, and an automatic and a user Category.
 */
namespace jalsavel.Api.DTO
{
    public class Sentence
    {
        public int SentenceNumber { get; set; }
        public string Text { get; set; }
        public string SentimentResultString { get; set; }
        public double SentimentValue { get; set; }
        public string SentimentPolarity { get; set; }
        public int Relevance { get; set; }
        public Category SentenceAutoCategory { get; set; }
        public Category SentenceUserCategory { get; set; }
    }
}
