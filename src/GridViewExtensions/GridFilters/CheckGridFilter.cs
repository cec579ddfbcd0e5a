using System;
using System.Drawing;
using System.Windows.Forms;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// A three-state check box filter; indeterminate filters nothing. For a bool column checked
	/// keeps true and unchecked keeps false or no value. As a value test (any column) checked keeps the rows
	/// with a value and unchecked the empty ones (null or empty text).
	/// </summary>
	internal class CheckGridFilter : GridFilterBase
	{
		private readonly CheckBox m_checkBox = new CheckBox();
		private readonly bool m_valueTest;

		internal CheckGridFilter(bool valueTest)
		{
			m_valueTest = valueTest;
			m_checkBox.ThreeState = true;
			m_checkBox.CheckState = CheckState.Indeterminate;
			m_checkBox.CheckAlign = ContentAlignment.MiddleCenter;
			m_checkBox.CheckStateChanged += new EventHandler(OnChanged);
		}

		public override Control FilterControl
		{
			get { return m_checkBox; }
		}

		public override bool HasFilter
		{
			get { return m_checkBox.CheckState != CheckState.Indeterminate; }
		}

		public override string GetFilter(string columnName)
		{
			if (!HasFilter)
			{
				return "";
			}
			bool isChecked = m_checkBox.CheckState == CheckState.Checked;
			if (m_valueTest)
			{
				return "Len(IsNull(Convert(" + ColumnToken(columnName) + ", 'System.String'), '')) " + (isChecked ? "> 0" : "= 0");
			}
			return "IsNull(" + ColumnToken(columnName) + ", false) = " + (isChecked ? "true" : "false");
		}

		/// <summary>
		/// Reads back the state from an expression made by <see cref="GetFilter"/>.
		/// </summary>
		public override void SetFilter(string filter)
		{
			filter = (filter ?? "").TrimEnd().ToLowerInvariant();
			if (filter.EndsWith(m_valueTest ? "> 0" : "= true"))
			{
				m_checkBox.CheckState = CheckState.Checked;
			}
			else if (filter.EndsWith(m_valueTest ? "= 0" : "= false"))
			{
				m_checkBox.CheckState = CheckState.Unchecked;
			}
			else
			{
				Clear();
			}
		}

		public override void Clear()
		{
			m_checkBox.CheckState = CheckState.Indeterminate;
		}
	}
}
