// Stands in for the jalsavel text-analysis engine: lexicon sentiment with negation, keywords, themes,
// entities, slang and categories, computed from the text it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServiceStandIn
{
    class SentencePart
    {
        public string Text, SentimentResult, SentenceText, SentenceSentimentDisplayString, SentimentPolarity, KeywordType;
        public double SentimentValue, Magnitude;
        public int Mentions, Score;
    }

    class Category
    {
        public string CategoryName;
        public double Score;
    }

    class SlangWord
    {
        public string SlangWordText, SlangWordTranslation;
    }

    class DocumentResult
    {
        public int Status;
        public string InputText, DocSentimentPolarity, DocSentimentResultString, Subjectivity;
        public double DocSentimentValue, Magnitude;
        public List<SentencePart> Entities = new List<SentencePart>(), Keywords = new List<SentencePart>(), Themes = new List<SentencePart>();
        public List<Category> AutoCategories = new List<Category>(), UserCategories = new List<Category>();
        public List<SlangWord> SlangWords = new List<SlangWord>();
    }

    class Token
    {
        public string Text, Word;
        public int Sentence, Index, Clause;
        public bool Opinion;
        public double Score; // after negation and intensifiers; 0 for words without an opinion
    }

    class Analyzer
    {
        static readonly Regex SentenceBreak = new Regex(@"(?<=[.!?])\s+|[\r\n]+");
        static readonly Regex WordPattern = new Regex(@"[\p{L}\p{N}]+(?:['’-][\p{L}\p{N}]+)*");
        static readonly string[] Contrasts = { "but", "however", "although", "though", "whereas" };
        readonly Dictionary<string, double> lexicon, intensifiers;
        readonly HashSet<string> stopwords;
        readonly Dictionary<string, string> names, slang;
        readonly Dictionary<string, string[]> categories;

        public Analyzer(string dataDir)
        {
            var words = Load<JObject>(dataDir, "lexicon.json");
            lexicon = words["words"].ToObject<Dictionary<string, double>>();
            intensifiers = words["intensifiers"].ToObject<Dictionary<string, double>>();
            stopwords = new HashSet<string>(Load<string[]>(dataDir, "stopwords.json"));
            names = Load<Dictionary<string, string>>(dataDir, "entities.json");
            slang = Load<Dictionary<string, string>>(dataDir, "slang.json");
            categories = Load<Dictionary<string, string[]>>(dataDir, "categories.json");
        }

        public static T Load<T>(string dataDir, string file)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(dataDir, file)));
        }

        public DocumentResult Analyse(string kind, JObject doc, List<string> blacklist, Dictionary<string, string[]> userModel)
        {
            string text = (string)doc["DocumentText"];
            var sentences = SentenceBreak.Split(text.Trim()).Where(s => s.Trim() != "").ToArray();
            var tokens = sentences.Select(Tokenise).ToArray();
            var all = tokens.SelectMany(t => t).ToList();
            double value = Normalise(all.Sum(t => t.Score));
            var result = new DocumentResult
            {
                InputText = text,
                DocSentimentValue = value,
                DocSentimentResultString = Label(value),
                DocSentimentPolarity = Polarity(value),
                Magnitude = Normalise(all.Sum(t => Math.Abs(t.Score))),
                Subjectivity = all.Count(t => t.Opinion) * 10 >= Math.Max(1, all.Count) ? "subjective" : "objective"
            };
            Func<string, bool> wanted = flag => kind == "Analysis" && (bool?)doc[flag] == true;
            if (kind == "Extraction" || wanted("Excel_DetectEntities"))
                result.Entities = Parts(Entities(tokens), tokens, sentences, blacklist);
            if (wanted("Excel_DetectKeywords"))
                result.Keywords = Parts(all.Where(Content).Select(t => (t.Word, (string)null, t.Sentence, t.Index)), tokens, sentences, blacklist);
            if (wanted("Excel_DetectThemes"))
                result.Themes = Parts(tokens.SelectMany(ts => ts.Skip(1).Where(t => Content(t) && Content(ts[t.Index - 1]) && ts[t.Index - 1].Clause == t.Clause)
                    .Select(t => (ts[t.Index - 1].Word + " " + t.Word, (string)null, t.Sentence, t.Index - 1))), tokens, sentences, blacklist);
            if (wanted("IsTwitterContent") && wanted("Excel_DetectSlang"))
                result.SlangWords = all.Select(t => t.Word).Where(slang.ContainsKey).Distinct()
                    .Select(w => new SlangWord { SlangWordText = w, SlangWordTranslation = slang[w] }).ToList();
            if (kind != "Extraction")
            {
                result.AutoCategories = Categorise(all, categories);
                result.UserCategories = Categorise(all, userModel);
            }
            return result;
        }

        List<Token> Tokenise(string sentence, int s)
        {
            var tokens = new List<Token>();
            int negated = 0, clause = 0, end = 0;
            double boost = 1;
            foreach (Match m in WordPattern.Matches(sentence))
            {
                var t = new Token { Text = m.Value, Word = m.Value.ToLowerInvariant().Replace('’', '\''), Sentence = s, Index = tokens.Count };
                // A clause ends at , ; : or before a contrast word, and so does a negation.
                if (sentence.IndexOfAny(new[] { ',', ';', ':' }, end, m.Index - end) >= 0 || Contrasts.Contains(t.Word))
                {
                    clause++;
                    negated = 0;
                }
                t.Clause = clause;
                end = m.Index + m.Length;
                tokens.Add(t);
                if (Negation(t.Word))
                    negated = 3;
                else if (intensifiers.TryGetValue(t.Word, out var factor))
                    boost *= factor;
                else
                {
                    if (lexicon.TryGetValue(t.Word, out var score))
                    {
                        t.Opinion = true;
                        t.Score = score * boost * (negated > 0 ? -1 : 1);
                    }
                    boost = 1;
                    negated = Math.Max(0, negated - 1);
                }
            }
            return tokens;
        }

        static bool Negation(string word)
        {
            return word == "not" || word == "no" || word == "never" || word == "cannot" || word.EndsWith("n't");
        }

        // A word that can be (part of) a keyword or theme: no stopword, opinion, intensifier, slang or number.
        bool Content(Token t)
        {
            return t.Word.Length > 2 && !t.Word.All(char.IsDigit) && !stopwords.Contains(t.Word) && !lexicon.ContainsKey(t.Word)
                && !intensifiers.ContainsKey(t.Word) && !slang.ContainsKey(t.Word) && !Negation(t.Word);
        }

        // Known names as written, else runs of capitalised words that do not start a sentence.
        IEnumerable<(string, string, int, int)> Entities(List<Token>[] tokens)
        {
            foreach (var ts in tokens)
            {
                for (int i = 0; i < ts.Count;)
                {
                    int end = i;
                    string type = null;
                    for (int n = Math.Min(3, ts.Count - i); n > 0 && type == null; n--)
                    {
                        if (names.TryGetValue(Join(ts, i, i + n), out type))
                            end = i + n;
                    }
                    if (type == null && i > 0)
                    {
                        while (end < ts.Count && ts[end].Clause == ts[i].Clause && char.IsUpper(ts[end].Text[0]) && ts[end].Text.Skip(1).Any(char.IsLower) && !stopwords.Contains(ts[end].Word))
                            end++;
                        if (end > i)
                            type = "Name";
                    }
                    if (type == null)
                    {
                        i++;
                        continue;
                    }
                    yield return (Join(ts, i, end), type, ts[i].Sentence, i);
                    i = end;
                }
            }
        }

        static string Join(List<Token> tokens, int start, int end)
        {
            return string.Join(" ", tokens.Skip(start).Take(end - start).Select(t => t.Text));
        }

        // Groups mentions by text, leaves out those holding a blacklisted word, keeps the 10 most mentioned.
        static List<SentencePart> Parts(IEnumerable<(string Text, string Type, int Sentence, int Start)> mentions,
            List<Token>[] tokens, string[] sentences, List<string> blacklist)
        {
            return mentions.Where(m => !blacklist.Any(b => m.Text.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0))
                .GroupBy(m => m.Text.ToLowerInvariant()).OrderByDescending(g => g.Count()).Take(10)
                .Select(g =>
                {
                    // Sentiment from the opinion words in the clause of each mention.
                    var context = g.SelectMany(m => tokens[m.Sentence].Where(t => t.Opinion && t.Clause == tokens[m.Sentence][m.Start].Clause)).ToList();
                    var first = g.First();
                    double value = Normalise(context.Sum(t => t.Score)), sentence = Normalise(tokens[first.Sentence].Sum(t => t.Score));
                    return new SentencePart
                    {
                        Text = first.Text,
                        KeywordType = first.Type,
                        Mentions = g.Count(),
                        SentimentValue = value,
                        SentimentResult = Label(value),
                        SentimentPolarity = Polarity(value),
                        Score = value <= -0.6 ? 0 : value <= -0.05 ? 1 : value < 0.05 ? 2 : value < 0.6 ? 3 : 4,
                        Magnitude = Normalise(context.Sum(t => Math.Abs(t.Score))),
                        SentenceText = sentences[first.Sentence].Trim(),
                        SentenceSentimentDisplayString = Label(sentence) + " " + sentence.ToString("0.00", CultureInfo.InvariantCulture)
                    };
                }).ToList();
        }

        // Score 1 - 1/(1 + hits), hits being the words (or their singular) found in a category's keyword list.
        static List<Category> Categorise(List<Token> tokens, Dictionary<string, string[]> table)
        {
            var list = new List<Category>();
            foreach (var c in table ?? new Dictionary<string, string[]>())
            {
                int hits = tokens.Count(t => c.Value.Contains(t.Word) || t.Word.EndsWith("s") && c.Value.Contains(t.Word.TrimEnd('s')));
                if (hits > 0)
                    list.Add(new Category { CategoryName = c.Key, Score = Math.Round(1 - 1.0 / (1 + hits), 3) });
            }
            return list.OrderByDescending(c => c.Score).ToList();
        }

        // Maps a sum of opinion scores into -1..1.
        static double Normalise(double sum)
        {
            return Math.Round(sum / Math.Sqrt(sum * sum + 15), 3);
        }

        static string Label(double value)
        {
            return value >= 0.05 ? "positive" : value <= -0.05 ? "negative" : "neutral";
        }

        static string Polarity(double value)
        {
            return value >= 0.05 ? "+" : value <= -0.05 ? "-" : "";
        }
    }
}
