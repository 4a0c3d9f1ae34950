/*
 * One scored piece of text in a DocumentResult, used for its entities, keywords and themes. The
 * grid strings read Text, SentimentResult and SentimentValue, plus KeywordType for entities.
 */
namespace jalsavel.Api.DTO
{
    public class SentencePart
    {
        public string Text { get; set; }
        public string SentimentResult { get; set; }
        public double SentimentValue { get; set; }
        public string SentenceText { get; set; }
        public string SentenceSentimentDisplayString { get; set; }
        public int Mentions { get; set; }
        public double Magnitude { get; set; }
        /// <summary>
        /// Sentiment band: 0 strong negative, 1 negative, 2 neutral, 3 positive, 4 strong positive.
        /// </summary>
        public int Score { get; set; }
        public string SentimentPolarity { get; set; }
        public string KeywordType { get; set; }
    }
}
