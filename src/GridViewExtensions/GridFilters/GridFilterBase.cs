using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// Common part of the filters: the Changed event, disposal of the filter control, and the
	/// quoting rules of row filter expressions.
	/// </summary>
	public abstract class GridFilterBase : IGridFilter
	{
		/// <summary>
		/// "column = literal" as made by <see cref="Equality"/>; group 1 is the literal.
		/// </summary>
		internal static readonly Regex EqualityPattern = new Regex(@"^\s*(?:Convert\(\[(?:[^\]\\]|\\.)*\],\s*'System.String'\)|\[(?:[^\]\\]|\\.)*\])\s*=\s*(.+)$", RegexOptions.Singleline);

		private Type m_valueType = typeof(string);

		public event EventHandler Changed;

		public abstract Control FilterControl { get; }

		public abstract bool HasFilter { get; }

		public bool UseCustomFilterPlacement { get; set; }

		public abstract string GetFilter(string columnName);

		public abstract void SetFilter(string filter);

		public abstract void Clear();

		/// <summary>
		/// Gets or sets the type of the column values (set by the factory).
		/// </summary>
		internal Type ValueType
		{
			get { return m_valueType; }
			set { m_valueType = value ?? typeof(string); }
		}

		public void Dispose()
		{
			if (FilterControl != null)
			{
				FilterControl.Dispose();
			}
		}

		protected void OnChanged(object sender, EventArgs e)
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The column name in brackets; \ and ] are escaped with a backslash.
		/// </summary>
		internal static string ColumnToken(string columnName)
		{
			return "[" + columnName.Replace("\\", "\\\\").Replace("]", "\\]") + "]";
		}

		/// <summary>
		/// The column as a string: the column itself for string columns, else converted.
		/// </summary>
		internal static string StringToken(string columnName, Type valueType)
		{
			return valueType == typeof(string) ? ColumnToken(columnName) : "Convert(" + ColumnToken(columnName) + ", 'System.String')";
		}

		/// <summary>
		/// A string literal: quotes are doubled.
		/// </summary>
		internal static string Quote(string value)
		{
			return "'" + value.Replace("'", "''") + "'";
		}

		/// <summary>
		/// Text matched literally in a LIKE pattern: the wildcards * and % and the brackets are
		/// enclosed in brackets.
		/// </summary>
		internal static string LikeEscape(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in value)
			{
				if (c == '*' || c == '%' || c == '[' || c == ']')
				{
					sb.Append('[').Append(c).Append(']');
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// The reverse of <see cref="LikeEscape"/> for the characters between wildcards.
		/// </summary>
		internal static string LikeUnescape(string pattern)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < pattern.Length; i++)
			{
				if (pattern[i] == '[' && i + 2 < pattern.Length && pattern[i + 2] == ']')
				{
					sb.Append(pattern[i + 1]);
					i += 2;
				}
				else
				{
					sb.Append(pattern[i]);
				}
			}
			return sb.ToString();
		}

		// the project's number types, but neither enumerations nor Nullable<T>
		internal static bool IsNumeric(Type type)
		{
			return !type.IsEnum && Nullable.GetUnderlyingType(type) == null && lantara.datamngr.su.IsNumeric(type);
		}

		/// <summary>
		/// The literal of a value for a column of the given type; dates as #MM/dd/yyyy HH:mm:ss#,
		/// numbers in the invariant culture. Null for types written only as text.
		/// </summary>
		internal static string Literal(object value, Type valueType)
		{
			if (valueType == typeof(string))
			{
				return Quote(Convert.ToString(value, CultureInfo.CurrentCulture));
			}
			if (valueType == typeof(bool) && value is bool)
			{
				return (bool)value ? "true" : "false";
			}
			if (valueType == typeof(DateTime) && value is DateTime)
			{
				return "#" + ((DateTime)value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
			}
			if (IsNumeric(valueType) && IsNumeric(value.GetType()))
			{
				return (value is double || value is float) ? Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			return null;
		}

		/// <summary>
		/// "column = value", typed where the type has literals, else compared as text.
		/// </summary>
		internal static string Equality(string columnName, Type valueType, object value)
		{
			string literal = Literal(value, valueType);
			if (literal != null)
			{
				return ColumnToken(columnName) + " = " + literal;
			}
			return StringToken(columnName, valueType) + " = " + Quote(Convert.ToString(value, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// The value of a literal written by <see cref="Literal"/>, or null.
		/// </summary>
		internal static object ParseLiteral(string literal)
		{
			literal = literal.Trim();
			if (literal.Length >= 2 && literal[0] == '\'' && literal[literal.Length - 1] == '\'')
			{
				return literal.Substring(1, literal.Length - 2).Replace("''", "'");
			}
			if (literal.Length >= 2 && literal[0] == '#' && literal[literal.Length - 1] == '#')
			{
				DateTime date;
				if (DateTime.TryParseExact(literal.Substring(1, literal.Length - 2), "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				{
					return date;
				}
				return null;
			}
			bool flag;
			if (bool.TryParse(literal, out flag))
			{
				return flag;
			}
			decimal number;
			if (decimal.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return number;
			}
			double real;
			if (double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
			{
				return real;
			}
			return null;
		}

		/// <summary>
		/// A value typed by the user converted to the column type (current culture first), or null.
		/// </summary>
		internal static object ParseValue(string text, Type valueType)
		{
			text = text.Trim();
			if (text.Length == 0)
			{
				return null;
			}
			foreach (CultureInfo culture in new CultureInfo[] { CultureInfo.CurrentCulture, CultureInfo.InvariantCulture })
			{
				try
				{
					if (valueType == typeof(DateTime))
					{
						return DateTime.Parse(text, culture);
					}
					if (IsNumeric(valueType))
					{
						// the comparison is made with the typed number, also when it has decimals
						return decimal.Parse(text, NumberStyles.Float, culture);
					}
					return Convert.ChangeType(text, valueType, culture);
				}
				catch (Exception)
				{
				}
			}
			if (IsNumeric(valueType))
			{
				double real;
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out real) && !double.IsNaN(real) && !double.IsInfinity(real))
				{
					return real;
				}
			}
			return null;
		}

		/// <summary>
		/// A value shown in a filter control.
		/// </summary>
		internal static string Display(object value)
		{
			if (value is DateTime && ((DateTime)value).TimeOfDay == TimeSpan.Zero)
			{
				return ((DateTime)value).ToShortDateString();
			}
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}
	}
}
