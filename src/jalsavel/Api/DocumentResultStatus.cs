namespace jalsavel.Api
{
    /// <summary>
    /// The state of a DocumentResult, kept as an int in DocumentResult.Status. The add-in names
    /// each state in two ways; both names stand for one value.
    /// </summary>
    public enum DocumentResultStatus
    {
        Ok = 0,
        TextToShort = 1,
        TooShortText = TextToShort,
        AuthenticationFailed = 2,
        InvalidAuthentication = AuthenticationFailed,
        TransactionLimitExceeded = 3,
        MaxRequestsLimitExceeded = TransactionLimitExceeded,
        RequestFailed = 4
    }

    public enum SerializeFormats
    {
        Json = 0,
        Xml = 1
    }
}
