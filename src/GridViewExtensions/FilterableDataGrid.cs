using System;
using System.ComponentModel;
using System.Windows.Forms;
using lantara.datamngr;

namespace GridViewExtensions
{
	/// <summary>
	/// A grid (the plug-in's <see cref="MultiEditDataGridView"/>) with a row of column filters above
	/// or below it; the filters set the row filter of the bound data.
	/// </summary>
	public class FilterableDataGrid : UserControl
	{
		private readonly MultiEditDataGridView m_grid = new MultiEditDataGridView();
		private readonly Panel m_filterPanel = new Panel();
		private readonly DataGridFilterExtender m_extender;
		private FilterPosition m_filterBoxPosition = FilterPosition.Top;
		private BindingSource m_dataSource;

		public FilterableDataGrid()
		{
			m_grid.Dock = DockStyle.Fill;
			m_filterPanel.Dock = DockStyle.Top;
			m_filterPanel.Height = 24;
			Controls.Add(m_grid);
			Controls.Add(m_filterPanel);
			m_extender = new DataGridFilterExtender(m_filterPanel);
			m_extender.AfterFiltersChanged += delegate
			{
				if (AfterFiltersChanged != null)
				{
					AfterFiltersChanged(this, EventArgs.Empty);
				}
			};
			m_extender.DataGridView = m_grid;
		}

		/// <summary>
		/// Occurs after the filters have set the row filter.
		/// </summary>
		public event EventHandler AfterFiltersChanged;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridView EmbeddedDataGridView
		{
			get { return m_grid; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataGridFilterExtender Extender
		{
			get { return m_extender; }
		}

		/// <summary>
		/// Gets or sets the data of the grid.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BindingSource DataSource
		{
			get { return m_dataSource; }
			set
			{
				m_dataSource = value;
				m_grid.DataSource = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGridFilterFactory FilterFactory
		{
			get { return m_extender.FilterFactory; }
			set { m_extender.FilterFactory = value; }
		}

		public RefreshMode AutoRefreshMode
		{
			get { return m_extender.AutoRefreshMode; }
			set { m_extender.AutoRefreshMode = value; }
		}

		/// <summary>
		/// Gets or sets how the column filters are joined.
		/// </summary>
		public LogicalOperators Operator
		{
			get { return m_extender.Operator; }
			set { m_extender.Operator = value; }
		}

		/// <summary>
		/// Gets or sets whether a filter outlives its column: a later column of the same name (of a
		/// next table) gets it again.
		/// </summary>
		public bool KeepFilters
		{
			get { return m_extender.KeepFilters; }
			set { m_extender.KeepFilters = value; }
		}

		/// <summary>
		/// Gets or sets the filter expression always ANDed, when enabled, for the bound table.
		/// </summary>
		public string CurrentTableBaseFilter
		{
			get { return m_extender.CurrentTableBaseFilter; }
			set { m_extender.CurrentTableBaseFilter = value; }
		}

		public bool BaseFilterEnabled
		{
			get { return m_extender.BaseFilterEnabled; }
			set { m_extender.BaseFilterEnabled = value; }
		}

		/// <summary>
		/// Gets or sets where the filter row is: above or below the grid, or hidden (the filters still
		/// apply).
		/// </summary>
		public FilterPosition FilterBoxPosition
		{
			get { return m_filterBoxPosition; }
			set
			{
				m_filterBoxPosition = value;
				m_filterPanel.Visible = value != FilterPosition.Off;
				m_filterPanel.Dock = value == FilterPosition.Bottom ? DockStyle.Bottom : DockStyle.Top;
			}
		}

		public GridFilterCollection GetGridFilters()
		{
			return m_extender.Filters;
		}

		/// <summary>
		/// Sets the row filter from the filters now, whatever the refresh mode.
		/// </summary>
		public void RefreshFilters()
		{
			m_extender.Apply();
		}

		/// <summary>
		/// Empties all filters and sets the row filter.
		/// </summary>
		public void ClearFilters()
		{
			m_extender.ClearFilters();
		}
	}
}
