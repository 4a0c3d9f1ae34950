using jalsavel.Api.DTO;

namespace jalsavel.Api
{
    /// <summary>
    /// The text-analysis calls. Each posts the Document to its own path, the way
    /// APIConfiguration posts ApiConfig; a request that fails comes back with RequestFailed.
    /// </summary>
    public class API
    {
        public static string ApiUrl = @"https://api.textanalysis.example/Document/";

        public static DocumentResult GetDocumentAnalysisResult(Document doc)
        {
            return SendRequest("Analysis", doc);
        }

        public static DocumentResult GetDocumentCategorizationResult(Document doc)
        {
            return SendRequest("Categorization", doc);
        }

        public static DocumentResult GetDocumentExtractionResult(Document doc)
        {
            return SendRequest("Extraction", doc);
        }

        private static DocumentResult SendRequest(string path, Document doc)
        {
            try
            {
                return APIConfiguration.SendRequest<DocumentResult>(ApiUrl + path, doc);
            }
            catch (System.Exception)
            {
                return new DocumentResult { Status = (int)DocumentResultStatus.RequestFailed };
            }
        }
    }
}
