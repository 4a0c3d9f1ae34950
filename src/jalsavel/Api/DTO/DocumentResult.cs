/*
 * Result of the text-analysis calls, filled by APIConfiguration.SendRequest. It holds the
 * sentiment of the whole input, the scored entities, keywords and themes, the auto and user
 * categories, and the slang words. A request that fails yields an instance with only Status set,
 * so every list may be null. The read-only Grid properties turn each list into one display string:
 * each entry is formatted by its own lambda, the entries are combined by Join, and scores are
 * written by Signed.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace jalsavel.Api.DTO
{
    public class DocumentResult
    {
        /// <summary>
        /// A DocumentResultStatus value.
        /// </summary>
        public int Status { get; set; }
        public string InputText { get; set; }
        public APIConfiguration.ExcelSourceCellIdent ExcelSourceCellIdent { get; set; }
        public string DocSentimentPolarity { get; set; }
        public string DocSentimentResultString { get; set; }
        public double DocSentimentValue { get; set; }
        public double Magnitude { get; set; }
        public string Subjectivity { get; set; }
        public List<SentencePart> Entities { get; set; }
        public List<SentencePart> Keywords { get; set; }
        public List<SentencePart> Themes { get; set; }
        public List<Category> AutoCategories { get; set; }
        public List<Category> UserCategories { get; set; }
        public List<SlangWord> SlangWords { get; set; }

        // Grid columns: entries are separated by "|", scores are signed with two decimals in the
        // current culture, as GenerateStatistics and CreateKeywordAnalysis parse them.
        [JsonIgnore] public string GridKeywords => Join(Keywords, a => a.Text + ", " + a.SentimentResult + ", " + Signed(a.SentimentValue));
        [JsonIgnore] public string GridThemes => Join(Themes, a => a.Text + ", " + a.SentimentResult + ", " + Signed(a.SentimentValue));
        /// <summary>
        /// Example: an entity "Paris" with type "Location", result "Positive" and value 0.8 becomes
        /// "(Location), Paris, Positive, +0.80".
        /// </summary>
        [JsonIgnore] public string GridEntities => Join(Entities, a => "(" + a.KeywordType + "), " + a.Text + ", " + a.SentimentResult + ", " + Signed(a.SentimentValue));
        [JsonIgnore] public string GridAutoCategories => Join(AutoCategories, a => a.CategoryName + ", " + Signed(a.Score));
        [JsonIgnore] public string GridUserCategories => Join(UserCategories, a => a.CategoryName + ", " + Signed(a.Score));
        [JsonIgnore] public string GridSlang => Join(SlangWords, a => a.SlangWordText + " = " + a.SlangWordTranslation);
        /// <summary>
        /// Reads the same Entities list as GridEntities but keeps only the name and type, e.g.
        /// "Paris (Location)".
        /// </summary>
        [JsonIgnore] public string GridExtractedEntities => Join(Entities, a => a.Text + " (" + a.KeywordType + ")");

        static string Signed(double value)
        {
            // The three format sections cover positive, negative and zero values: 0.456 gives
            // "+0.46", -0.4 gives "-0.40" and 0 gives "0.00".
            return value.ToString("+0.00;-0.00;0.00");
        }

        static string Join<T>(IEnumerable<T> items, System.Func<T, string> format)
        {
            // A null list (as after a failed request) and an empty list both give an empty string
            // instead of throwing.
            return items == null ? "" : string.Join(" | ", items.Select(format));
        }
    }
}
