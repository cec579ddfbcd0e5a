/*
 * A drop-down filter that writes "column = literal" using the source's text for the chosen item,
 * and in SetFilter matches that expression with the shared EqualityPattern to select the item
 * again.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GridViewExtensions.GridFilters.EnumerationSources;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// A list of the values of an enumeration source; the first, empty entry filters nothing.
	/// </summary>
	internal class EnumerationGridFilter : GridFilterBase
	{
		private readonly ComboBox m_comboBox = new ComboBox();
		private readonly IEnumerationSource m_source;

		internal EnumerationGridFilter(IEnumerationSource source)
		{
			m_source = source;
			m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			// Index 0 is the empty entry, so HasFilter tests for an index above 0, and Clear
			// selects 0.
			m_comboBox.Items.Add("");
			m_comboBox.Items.AddRange(source.AllValues);
			// Selecting index 0 before the handler is attached means building the filter raises no
			// Changed.
			m_comboBox.SelectedIndex = 0;
			m_comboBox.SelectedIndexChanged += new EventHandler(OnChanged);
		}

		public override Control FilterControl
		{
			get { return m_comboBox; }
		}

		public override bool HasFilter
		{
			get { return m_comboBox.SelectedIndex > 0; }
		}

		public override string GetFilter(string columnName)
		{
			if (!HasFilter)
			{
				return "";
			}
			return ColumnToken(columnName) + " = " + m_source.GetFilterFromValue(m_comboBox.SelectedItem);
		}

		/// <summary>
		/// Reads back the value from an expression made by <see cref="GetFilter"/>.
		/// </summary>
		public override void SetFilter(string filter)
		{
			Match m = EqualityPattern.Match(filter ?? "");
			object value = m.Success ? m_source.GetValueFromFilter(m.Groups[1].Value) : null;
			// The source must return a value equal to a list item; EnumTypeSource, for example,
			// turns "3" into the enum value 3.
			int index = value == null ? -1 : m_comboBox.Items.IndexOf(value);
			// Max turns -1 into 0, so a null, unmatched or unparsable filter clears the selection.
			m_comboBox.SelectedIndex = Math.Max(0, index);
		}

		public override void Clear()
		{
			m_comboBox.SelectedIndex = 0;
		}
	}
}
