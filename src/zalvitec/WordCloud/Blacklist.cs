namespace zalvitec.WordCloud.Base.TextAnalyses.Blacklist
{
    public interface IBlacklist
    {
        bool Countains(string word);
    }
}
