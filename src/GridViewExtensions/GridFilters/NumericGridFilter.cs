/*
 * Turns an operator and one or two typed values into a row filter comparison for a number or date
 * column, and reads such a comparison back. A date typed without a time is widened to its whole
 * day, so one comparison may become two joined by AND or OR. SetFilter recognises these pairs and
 * restores the operator the user chose. Any of the three inputs raises Changed.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// Filter of number and date columns: one comparison, or the inclusive between. A date without
	/// a time stands for that whole day (= is any time of it, > after it, and so on).
	/// </summary>
	internal class NumericGridFilter : GridFilterBase
	{
		/// <summary>
		/// Group 1 is the operator and group 2 a date or number literal; the two-character
		/// operators come first, so "&lt;=" is never read as "&lt;" followed by "=".
		/// </summary>
		private static readonly Regex Comparison = new Regex(@"(<>|<=|>=|=|<|>)\s*(#[^#]*#|[-+]?[0-9.]+(?:[eE][-+]?[0-9]+)?)");

		private readonly NumericGridFilterControl m_control;

		internal NumericGridFilter(Type valueType, bool showBetween)
		{
			ValueType = valueType;
			m_control = new NumericGridFilterControl(showBetween);
			m_control.ComboBox.SelectedIndexChanged += new EventHandler(OnChanged);
			m_control.TextBox1.TextChanged += new EventHandler(OnChanged);
			m_control.TextBox2.TextChanged += new EventHandler(OnChanged);
		}

		public override Control FilterControl
		{
			get { return m_control; }
		}

		public override bool HasFilter
		{
			// Only the first value counts, so between with an empty second box still filters by
			// the lower bound.
			get { return ParseValue(m_control.TextBox1.Text, ValueType) != null; }
		}

		private bool IsDay(object value)
		{
			return value is DateTime && ((DateTime)value).TimeOfDay == TimeSpan.Zero;
		}

		public override string GetFilter(string columnName)
		{
			object value1 = ParseValue(m_control.TextBox1.Text, ValueType);
			if (value1 == null)
			{
				return "";
			}
			string column = ColumnToken(columnName) + " ";
			string op = m_control.ComboBox.SelectedIndex < 0 ? "=" : m_control.ComboBox.Text;
			if (op == NumericGridFilterControl.Between)
			{
				object value2 = ParseValue(m_control.TextBox2.Text, ValueType);
				string lower = column + ">= " + Literal(value1, ValueType);
				if (value2 == null)
				{
					return lower;
				}
				// An upper day without a time ends before the next day, so rows during that day
				// are kept: between days A and B gives >= #A 00:00:00# AND < the day after B.
				return lower + " AND " + (IsDay(value2) ? column + "< " + NextDay(value2) : column + "<= " + Literal(value2, ValueType));
			}
			if (IsDay(value1))
			{
				// a day without a time stands for the whole day
				switch (op)
				{
					case "=":
						return column + ">= " + Literal(value1, ValueType) + " AND " + column + "< " + NextDay(value1);
					case "<>":
						return column + "< " + Literal(value1, ValueType) + " OR " + column + ">= " + NextDay(value1);
					case ">":
						return column + ">= " + NextDay(value1);
					case "<=":
						return column + "< " + NextDay(value1);
				}
			}
			// For a day, < and >= need no change, since midnight already marks the start of the
			// day.
			return column + op + " " + Literal(value1, ValueType);
		}

		private string NextDay(object day)
		{
			return Literal(((DateTime)day).AddDays(1), ValueType);
		}

		/// <summary>
		/// Reads back the operator and values from an expression made by <see cref="GetFilter"/>.
		/// </summary>
		public override void SetFilter(string filter)
		{
			MatchCollection matches = Comparison.Matches(filter ?? "");
			Clear();
			if (matches.Count == 0)
			{
				return;
			}
			object value1 = ParseLiteral(matches[0].Groups[2].Value);
			string op = matches[0].Groups[1].Value;
			string text2 = "";
			if (matches.Count > 1)
			{
				object value2 = ParseLiteral(matches[1].Groups[2].Value);
				string op2 = matches[1].Groups[1].Value;
				// < then >= is the day form of <>. A < on a date after another comparison is the
				// day form of = or between, so one day is taken off to get the day that was typed.
				if (op == "<" && op2 == ">=")
				{
					op = "<>";
				}
				else if (op2 == "<" && value2 is DateTime)
				{
					value2 = ((DateTime)value2).AddDays(-1);
					op = value2.Equals(value1) ? "=" : NumericGridFilterControl.Between;
				}
				else
				{
					op = NumericGridFilterControl.Between;
				}
				if (op == NumericGridFilterControl.Between)
				{
					text2 = Display(value2);
				}
			}
			m_control.ComboBox.Text = op;
			m_control.TextBox1.Text = Display(value1);
			m_control.TextBox2.Text = text2;
		}

		public override void Clear()
		{
			m_control.ComboBox.SelectedIndex = 0;
			m_control.TextBox1.Text = "";
			m_control.TextBox2.Text = "";
		}
	}
}
