/*
 * A named category with a numeric score; Sentence holds two of these.
 */
namespace jalsavel.Api.DTO
{
    public class Category
    {
        public string CategoryName { get; set; }
        public double Score { get; set; }
    }
}
