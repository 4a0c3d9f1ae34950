/*
 * Carries a category name with a total and positive, neutral and negative integer tallies.
 */
namespace zalvitec
{
    public class CategoryValues
    {
        public string CategoryName { get; set; }
        public int Total { get; set; }
        public int Positives { get; set; }
        public int Neutrals { get; set; }
        public int Negatives { get; set; }

    }
}
