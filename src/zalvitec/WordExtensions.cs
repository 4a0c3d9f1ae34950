/*
 * LINQ extensions that can chain into a word-counting pipeline. Filter drops blacklisted terms,
 * and CountOccurences merges terms case-insensitively into words with counts. GroupByStem gathers
 * words that share a stem, and SortByOccurences puts the highest counts first. Every method is
 * deferred until enumerated.
 */
using System.Collections.Generic;

using System.Linq;
using zalvitec.WordCloud.Base.TextAnalyses.Blacklist;
using zalvitec.WordCloud.Base.TextAnalyses.Processing;
using zalvitec.WordCloud.Base.TextAnalyses.Stemmers;

namespace zalvitec
{
	public static class WordExtensions
	{

		#region GroupWordsByStem
		public static IEnumerable<WordGroup> GroupByStem( this IEnumerable<IWord> words, IWordStemmer stemmer )
		{
			// Words go into one group only when their stems are equal; each WordGroup receives the
			// stem and all of its words.
			return words.GroupBy( word => stemmer.GetStem(word.Text),
								  (stam, sameStamWords) => new WordGroup( stam, sameStamWords ) );
		}
		#endregion

		#region SortByOccurences

		public static IOrderedEnumerable<T> SortByOccurences<T>( this IEnumerable<T> words )
			where T: IWord
		{
			// OrderByDescending is stable, so words with equal counts keep their input order.
			return words.OrderByDescending( word => word.Occurrences );
		}
		#endregion

		#region CountOccurences
		public static IEnumerable<IWord> CountOccurences( this IEnumerable<string> terms )
		{
			// Matching ignores case under the invariant culture: "Cloud", "cloud" and "CLOUD"
			// become one Word with count 3, keyed by the first spelling seen.
			return terms.GroupBy( term => term,
								  ( term, equivalentTerms ) => new Word( term, equivalentTerms.Count() ),
								  System.StringComparer.InvariantCultureIgnoreCase ).Cast<IWord>();
		}
		#endregion

		#region Filter

		public static IEnumerable<string> Filter( this IEnumerable<string> terms, IBlacklist blacklist )
		{
			// Terms for which the blacklist returns true are removed; all others pass through in
			// order.
			return terms.Where( term => !blacklist.Countains( term ) );
		}
		#endregion
	}
}
