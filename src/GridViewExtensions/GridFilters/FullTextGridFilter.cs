using System;
using System.Windows.Forms;
using GridViewExtensions.GridFilterFactories;

namespace GridViewExtensions.GridFilters
{
	/// <summary>
	/// The part of a full-text search for one column: the column contains the text of the search
	/// box. The search text lives in the box; the filter's own control is an empty label.
	/// </summary>
	internal class FullTextGridFilter : GridFilterBase
	{
		private readonly FullTextSearchGridFilterFactoryTextBox m_searchBox;
		private readonly Label m_label = new Label();

		internal FullTextGridFilter(FullTextSearchGridFilterFactoryTextBox searchBox, Type valueType)
		{
			m_searchBox = searchBox;
			ValueType = valueType;
		}

		public override Control FilterControl
		{
			get { return m_label; }
		}

		public override bool HasFilter
		{
			get { return m_searchBox.Text.Trim().Length > 0; }
		}

		public override string GetFilter(string columnName)
		{
			if (!HasFilter)
			{
				return "";
			}
			return StringToken(columnName, ValueType) + " LIKE " + Quote("%" + LikeEscape(m_searchBox.Text.Trim()) + "%");
		}

		/// <summary>
		/// The search text is kept by the search box, so there is nothing to set.
		/// </summary>
		public override void SetFilter(string filter)
		{
		}

		public override void Clear()
		{
			m_searchBox.Text = "";
		}
	}
}
