using System;

namespace zalvitec.WordCloud.Base
{
    public enum Language
    {
        EnglishTxt
    }
}

namespace zalvitec.WordCloud.Base.TextAnalyses.Stemmers
{
    public interface IWordStemmer
    {
        string GetStem(string word);
    }

    public static class ByLanguageFactory
    {
        public static IWordStemmer GetStemmer(Language language)
        {
            return new PorterStemmer();
        }
    }

    /// <summary>
    /// Porter's suffix-stripping algorithm (1980), steps 1a to 5b.
    /// </summary>
    internal class PorterStemmer : IWordStemmer
    {
        private static readonly string[] Step2 =
        {
            "ational", "ate", "tional", "tion", "enci", "ence", "anci", "ance", "izer", "ize",
            "abli", "able", "alli", "al", "entli", "ent", "eli", "e", "ousli", "ous",
            "ization", "ize", "ation", "ate", "ator", "ate", "alism", "al", "iveness", "ive",
            "fulness", "ful", "ousness", "ous", "aliti", "al", "iviti", "ive", "biliti", "ble"
        };

        private static readonly string[] Step3 =
        {
            "icate", "ic", "ative", "", "alize", "al", "iciti", "ic", "ical", "ic", "ful", "", "ness", ""
        };

        private static readonly string[] Step4 =
        {
            "al", "", "ance", "", "ence", "", "er", "", "ic", "", "able", "", "ible", "", "ant", "",
            "ement", "", "ment", "", "ent", "", "ion", "", "ou", "", "ism", "", "ate", "", "iti", "",
            "ous", "", "ive", "", "ize", ""
        };

        public string GetStem(string word)
        {
            string w = word.ToLowerInvariant();
            if (w.Length <= 2)
                return w;

            // Step 1a
            if (Ends(w, "sses") || Ends(w, "ies"))
                w = Cut(w, 2);
            else if (Ends(w, "s") && !Ends(w, "ss"))
                w = Cut(w, 1);

            // Step 1b
            if (Ends(w, "eed"))
            {
                if (Measure(Cut(w, 3)) > 0)
                    w = Cut(w, 1);
            }
            else if (Ends(w, "ed") && HasVowel(Cut(w, 2)) || Ends(w, "ing") && HasVowel(Cut(w, 3)))
            {
                w = Cut(w, Ends(w, "ed") ? 2 : 3);
                if (Ends(w, "at") || Ends(w, "bl") || Ends(w, "iz"))
                    w += "e";
                else if (DoubleConsonant(w) && "lsz".IndexOf(w[w.Length - 1]) < 0)
                    w = Cut(w, 1);
                else if (Measure(w) == 1 && Cvc(w))
                    w += "e";
            }

            // Step 1c
            if (Ends(w, "y") && HasVowel(Cut(w, 1)))
                w = Cut(w, 1) + "i";

            w = Replace(w, Step2, 0);
            w = Replace(w, Step3, 0);
            w = Replace(w, Step4, 1);

            // Step 5a
            if (Ends(w, "e"))
            {
                int m = Measure(Cut(w, 1));
                if (m > 1 || m == 1 && !Cvc(Cut(w, 1)))
                    w = Cut(w, 1);
            }

            // Step 5b
            if (Ends(w, "l") && DoubleConsonant(w) && Measure(w) > 1)
                w = Cut(w, 1);
            return w;
        }

        // Only the longest matching suffix is tried; the lists put longer suffixes first.
        private static string Replace(string w, string[] rules, int minMeasure)
        {
            for (int i = 0; i < rules.Length; i += 2)
            {
                if (!Ends(w, rules[i]))
                    continue;
                string stem = Cut(w, rules[i].Length);
                if (rules[i] == "ion" && !Ends(stem, "s") && !Ends(stem, "t"))
                    return w;
                return Measure(stem) > minMeasure ? stem + rules[i + 1] : w;
            }
            return w;
        }

        private static bool Ends(string w, string suffix)
        {
            return w.EndsWith(suffix, StringComparison.Ordinal);
        }

        private static string Cut(string w, int count)
        {
            return w.Substring(0, w.Length - count);
        }

        private static bool IsConsonant(string w, int i)
        {
            switch (w[i])
            {
                case 'a': case 'e': case 'i': case 'o': case 'u':
                    return false;
                case 'y':
                    return i == 0 || !IsConsonant(w, i - 1);
                default:
                    return true;
            }
        }

        // m in [C](VC)^m[V]: the number of vowel-to-consonant changes.
        private static int Measure(string w)
        {
            int m = 0;
            bool vowel = false;
            for (int i = 0; i < w.Length; i++)
            {
                if (!IsConsonant(w, i))
                    vowel = true;
                else if (vowel)
                {
                    m++;
                    vowel = false;
                }
            }
            return m;
        }

        private static bool HasVowel(string w)
        {
            for (int i = 0; i < w.Length; i++)
                if (!IsConsonant(w, i))
                    return true;
            return false;
        }

        private static bool DoubleConsonant(string w)
        {
            int n = w.Length;
            return n >= 2 && w[n - 1] == w[n - 2] && IsConsonant(w, n - 1);
        }

        // Ends consonant-vowel-consonant, the last not w, x or y.
        private static bool Cvc(string w)
        {
            int n = w.Length;
            return n >= 3 && IsConsonant(w, n - 3) && !IsConsonant(w, n - 2) && IsConsonant(w, n - 1)
                && "wxy".IndexOf(w[n - 1]) < 0;
        }
    }
}
