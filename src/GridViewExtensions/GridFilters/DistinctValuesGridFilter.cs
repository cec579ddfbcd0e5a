/*
 * Offers the distinct texts of a column in an editable combo box and turns the chosen or typed
 * text into an equality expression. LoadValues keeps a map from each text back to a value of the
 * column, so GetFilter can compare with that value, and SetFilter reads the literal back through
 * the shared equality pattern.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// A combo box with the distinct values of the column (reloaded when it drops down); the
	/// chosen or typed value is matched exactly. An empty text filters nothing.
	/// </summary>
	internal class DistinctValuesGridFilter : GridFilterBase
	{
		private readonly ComboBox m_comboBox = new ComboBox();
		private readonly DataGridViewColumn m_column;
		private readonly int m_maximum;
		private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		/// <summary>
		/// True while LoadValues rebuilds the list, so that clearing the items and restoring the
		/// text raise no Changed.
		/// </summary>
		private bool m_loading;

		internal DistinctValuesGridFilter(DataGridViewColumn column, Type valueType, int maximum)
		{
			ValueType = valueType;
			m_column = column;
			m_maximum = maximum;
			m_comboBox.DropDownStyle = ComboBoxStyle.DropDown;
			LoadValues();
			m_comboBox.DropDown += delegate { LoadValues(); };
			m_comboBox.TextChanged += delegate(object sender, EventArgs e)
			{
				if (!m_loading)
				{
					OnChanged(sender, e);
				}
			};
		}

		private void LoadValues()
		{
			List<object> values = GridDataSource.GetDistinctValues(m_column, int.MaxValue);
			// A null result leaves the list, the map and the text as they were.
			if (values == null)
			{
				return;
			}
			m_loading = true;
			string text = m_comboBox.Text;
			m_comboBox.BeginUpdate();
			m_comboBox.Items.Clear();
			m_values.Clear();
			// The empty first item lets the user go back to no filter.
			m_comboBox.Items.Add("");
			foreach (object value in values)
			{
				string display = Display(value);
				// Values whose text is empty or already listed are skipped, and at most m_maximum
				// texts are kept; with a maximum of 0 only the empty item is listed.
				if (display.Length > 0 && m_values.Count < m_maximum && !m_values.ContainsKey(display))
				{
					m_values.Add(display, value);
					m_comboBox.Items.Add(display);
				}
			}
			m_comboBox.EndUpdate();
			m_comboBox.Text = text;
			m_loading = false;
		}

		public override Control FilterControl
		{
			get { return m_comboBox; }
		}

		public override bool HasFilter
		{
			get { return m_comboBox.Text.Length > 0; }
		}

		public override string GetFilter(string columnName)
		{
			string text = m_comboBox.Text;
			if (text.Length == 0)
			{
				return "";
			}
			object value;
			// Text not in the map is converted to the column type, or kept as text when that
			// fails.
			if (!m_values.TryGetValue(text, out value))
			{
				value = ParseValue(text, ValueType) ?? text;
			}
			return Equality(columnName, ValueType, value);
		}

		/// <summary>
		/// Reads back the value from an expression made by <see cref="GetFilter"/>.
		/// </summary>
		public override void SetFilter(string filter)
		{
			Match m = EqualityPattern.Match(filter ?? "");
			// Anything that does not match, or whose literal cannot be read, empties the box.
			object value = m.Success ? ParseLiteral(m.Groups[1].Value) : null;
			m_comboBox.Text = value == null ? "" : Display(value);
		}

		public override void Clear()
		{
			m_comboBox.Text = "";
		}
	}
}
