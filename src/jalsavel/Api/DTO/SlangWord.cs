/*
 * Pairs a slang word with its translation.
 */
namespace jalsavel.Api.DTO
{
    public class SlangWord
    {
        public string SlangWordText { get; set; }
        public string SlangWordTranslation { get; set; }
    }
}
