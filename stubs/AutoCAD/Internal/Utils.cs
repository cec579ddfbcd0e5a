// Part of the AutoCAD stand-in: the host's wildcard matcher.
using System.Text;
using System.Text.RegularExpressions;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        /// <summary>
        /// Wildcard match: # a digit, @ a letter, . a character that is neither, * any run, ? any
        /// character, [..] one of (ranges with -), [~..] none of, ` takes the next character
        /// literally, a leading ~ negates, and commas separate alternatives (any may match).
        /// </summary>
        public static bool WcMatchEx(string text, string pattern, bool ignoreCase)
        {
            if (text == null) text = "";
            if (pattern == null) pattern = "";
            RegexOptions opt = RegexOptions.Singleline | (ignoreCase ? RegexOptions.IgnoreCase | RegexOptions.CultureInvariant : 0);
            foreach (string alt in SplitAlternatives(pattern))
            {
                bool negate = alt.StartsWith("~");
                bool match = Regex.IsMatch(text, ToRegex(negate ? alt.Substring(1) : alt), opt);
                if (match != negate) return true;
            }
            return false;
        }

        static System.Collections.Generic.List<string> SplitAlternatives(string pattern)
        {
            var list = new System.Collections.Generic.List<string>();
            var cur = new StringBuilder();
            bool inBracket = false;
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '`' && i + 1 < pattern.Length) { cur.Append(c).Append(pattern[++i]); continue; }
                if (c == '[') inBracket = true;
                else if (c == ']') inBracket = false;
                else if (c == ',' && !inBracket) { list.Add(cur.ToString()); cur.Clear(); continue; }
                cur.Append(c);
            }
            list.Add(cur.ToString());
            return list;
        }

        static string ToRegex(string p)
        {
            var sb = new StringBuilder("^");
            for (int i = 0; i < p.Length; i++)
            {
                char c = p[i];
                switch (c)
                {
                    case '`': if (i + 1 < p.Length) sb.Append(Regex.Escape(p[++i].ToString())); break;
                    case '#': sb.Append("[0-9]"); break;
                    case '@': sb.Append("\\p{L}"); break;
                    case '.': sb.Append("[^\\p{L}0-9]"); break;
                    case '*': sb.Append(".*"); break;
                    case '?': sb.Append('.'); break;
                    case '[':
                        int end = p.IndexOf(']', i + 1);
                        if (end < 0) { sb.Append("\\["); break; }
                        string set = p.Substring(i + 1, end - i - 1);
                        i = end;
                        bool not = set.StartsWith("~");
                        if (not) set = set.Substring(1);
                        var cls = new StringBuilder(not ? "[^" : "[");
                        for (int k = 0; k < set.Length; k++)
                        {
                            char s = set[k];
                            if (s == '`' && k + 1 < set.Length) s = set[++k];
                            else if (s == '-' && k > 0 && k + 1 < set.Length) { cls.Append('-'); continue; }
                            cls.Append(s == '\\' || s == ']' || s == '[' || s == '^' || s == '-' ? "\\" + s : s.ToString());
                        }
                        sb.Append(cls).Append(']');
                        break;
                    default: sb.Append(Regex.Escape(c.ToString())); break;
                }
            }
            return sb.Append('$').ToString();
        }
    }
}
