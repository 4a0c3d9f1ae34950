/*
 * Request body that API posts to its analysis, categorization and extraction paths. It carries the
 * text to analyse, the account key and secret, a user category model name, the Excel feature
 * switches and a request identifier.
 */
namespace jalsavel.Api.DTO
{
    public class Document
    {
        public string DocumentText { get; set; }
        public bool IsTwitterContent { get; set; }
        public string PrivateKey { get; set; }
        public string Secret { get; set; }
        public string UserCategoryModelName { get; set; }
        public bool Excel_DetectEntities { get; set; }
        public bool Excel_DetectThemes { get; set; }
        public bool Excel_DetectKeywords { get; set; }
        public bool Excel_GenerateSummary { get; set; }
        public bool Excel_DetectSlang { get; set; }
        public string RequestIdentifier { get; set; }
        public bool IsExcel { get; set; }
        public bool LoadHtmlInfo { get; set; }
    }
}
