using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// A text box filter. Text without wildcards matches values that contain it; * and % are
	/// wildcards ("ab*" begins with ab, "*ab" ends with it, "a*b" begins with a and ends with b).
	/// Other column types are matched by their text.
	/// </summary>
	public class TextGridFilter : GridFilterBase
	{
		private static readonly char[] Wildcards = new char[] { '*', '%' };
		private static readonly Regex LikePattern = new Regex(@"LIKE\s+'((?:[^']|'')*)'", RegexOptions.IgnoreCase);

		private readonly TextBox m_textBox = new TextBox();

		public TextGridFilter()
		{
			m_textBox.TextChanged += new EventHandler(OnChanged);
		}

		public override Control FilterControl
		{
			get { return m_textBox; }
		}

		/// <summary>
		/// Text made only of wildcards filters nothing.
		/// </summary>
		public override bool HasFilter
		{
			get { return m_textBox.Text.Trim(Wildcards).Length > 0; }
		}

		public override string GetFilter(string columnName)
		{
			if (!HasFilter)
			{
				return "";
			}
			string text = m_textBox.Text;
			string column = StringToken(columnName, ValueType) + " LIKE ";
			if (text.IndexOfAny(Wildcards) < 0)
			{
				return column + Quote("%" + LikeEscape(text) + "%");
			}
			bool leading = text.IndexOfAny(Wildcards) == 0;
			bool trailing = text.LastIndexOfAny(Wildcards) == text.Length - 1;
			List<string> parts = new List<string>();
			foreach (string part in text.Split(Wildcards))
			{
				if (part.Length > 0)
				{
					parts.Add(LikeEscape(part));
				}
			}
			if (parts.Count == 1)
			{
				return column + Quote((leading ? "%" : "") + parts[0] + (trailing ? "%" : ""));
			}
			// A row filter takes wildcards only at the ends of a pattern, so a wildcard inside
			// becomes one condition per part: the first begins the value, the last ends it, the
			// others are contained.
			List<string> conditions = new List<string>();
			for (int i = 0; i < parts.Count; i++)
			{
				string pattern = ((i > 0 || leading) ? "%" : "") + parts[i] + ((i < parts.Count - 1 || trailing) ? "%" : "");
				conditions.Add(column + Quote(pattern));
			}
			return string.Join(" AND ", conditions.ToArray());
		}

		/// <summary>
		/// Reads back the text from an expression made by <see cref="GetFilter"/>.
		/// </summary>
		public override void SetFilter(string filter)
		{
			MatchCollection matches = LikePattern.Matches(filter ?? "");
			if (matches.Count == 0)
			{
				Clear();
				return;
			}
			List<string> parts = new List<string>();
			foreach (Match m in matches)
			{
				parts.Add(m.Groups[1].Value.Replace("''", "'"));
			}
			string first = parts[0];
			string last = parts[parts.Count - 1];
			if (parts.Count == 1 && first.Length > 1 && first[0] == '%' && first[first.Length - 1] == '%' && first.Substring(1, first.Length - 2).IndexOfAny(Wildcards) < 0)
			{
				m_textBox.Text = LikeUnescape(first.Substring(1, first.Length - 2));
				return;
			}
			List<string> texts = new List<string>();
			foreach (string part in parts)
			{
				texts.Add(LikeUnescape(part.Trim(Wildcards)));
			}
			m_textBox.Text = (first.IndexOfAny(Wildcards) == 0 ? "*" : "") + string.Join("*", texts.ToArray()) + (last.LastIndexOfAny(Wildcards) == last.Length - 1 ? "*" : "");
		}

		public override void Clear()
		{
			m_textBox.Text = "";
		}
	}
}
