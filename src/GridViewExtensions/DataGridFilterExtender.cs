using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace GridViewExtensions
{
	/// <summary>
	/// Gives each column of a DataGridView a filter made by the filter factory, shows the filter
	/// controls in a row aligned with the columns, and sets the row filter of the bound view: the
	/// filters of the visible columns joined by the operator, and the base filter of the table
	/// ANDed when enabled.
	/// </summary>
	public class DataGridFilterExtender : ISupportInitialize
	{
		private readonly Panel m_panel;
		private readonly GridFilterCollection m_filters = new GridFilterCollection();
		private readonly Dictionary<string, string> m_keptFilters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		// Filters of columns removed while attached, for a column of the same name put back (a
		// column swapped during BeginInit/EndInit, or columns the grid generates again).
		private readonly Dictionary<string, string> m_removedFilters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> m_baseFilters = new Dictionary<string, string>();
		private DataGridView m_grid;
		private IGridFilterFactory m_factory;
		private LogicalOperators m_operator = LogicalOperators.And;
		private RefreshMode m_refreshMode = RefreshMode.OnInput;
		private bool m_keepFilters;
		private bool m_baseFilterEnabled;
		private int m_initCount;
		// While filters are made, removed or cleared their changes are handled afterwards.
		private int m_busy;
		// A change not yet applied to the view.
		private bool m_pending;

		internal DataGridFilterExtender(Panel panel)
		{
			m_panel = panel;
			m_panel.Resize += delegate { LayoutFilters(); };
			// Mono keeps the old place of a control moved while its parent is hidden.
			m_panel.VisibleChanged += delegate { LayoutFilters(); };
		}

		/// <summary>
		/// Occurs after the row filter has been set.
		/// </summary>
		internal event EventHandler AfterFiltersChanged;

		/// <summary>
		/// Gets or sets the grid. Setting it makes the filters for its columns; null removes them and
		/// the row filter they set.
		/// </summary>
		public DataGridView DataGridView
		{
			get { return m_grid; }
			set
			{
				if (value == m_grid)
				{
					return;
				}
				if (m_grid != null)
				{
					Detach();
				}
				m_grid = value;
				if (m_grid != null)
				{
					Attach();
				}
			}
		}

		/// <summary>
		/// Holds the filters while the columns change.
		/// </summary>
		public void BeginInit()
		{
			m_initCount++;
		}

		/// <summary>
		/// Brings the filters in line with the columns; a column put in place of one with the same
		/// name takes over its filter.
		/// </summary>
		public void EndInit()
		{
			if (m_initCount > 0 && --m_initCount == 0 && m_grid != null)
			{
				SyncFilters();
			}
		}

		internal GridFilterCollection Filters
		{
			get { return m_filters; }
		}

		internal IGridFilterFactory FilterFactory
		{
			get { return m_factory; }
			set
			{
				if (m_factory != null)
				{
					m_factory.Changed -= new EventHandler(OnFactoryChanged);
					HookControl(m_factory as Control, false);
				}
				m_factory = value;
				if (m_factory != null)
				{
					m_factory.Changed += new EventHandler(OnFactoryChanged);
					HookControl(m_factory as Control, true);
				}
				m_busy++;
				bool changed = RemoveFilters(true, false);
				m_busy--;
				m_removedFilters.Clear();
				if (m_grid != null)
				{
					SyncFilters();
				}
				if (changed)
				{
					OnFilterChanged(this, EventArgs.Empty);
				}
			}
		}

		internal LogicalOperators Operator
		{
			get { return m_operator; }
			set
			{
				if (m_operator != value)
				{
					m_operator = value;
					ApplyUnlessOff();
				}
			}
		}

		internal RefreshMode AutoRefreshMode
		{
			get { return m_refreshMode; }
			set
			{
				m_refreshMode = value;
				if (m_refreshMode != RefreshMode.Off && m_pending)
				{
					Apply();
				}
			}
		}

		internal bool KeepFilters
		{
			get { return m_keepFilters; }
			set
			{
				m_keepFilters = value;
				if (!value)
				{
					m_keptFilters.Clear();
				}
			}
		}

		internal bool BaseFilterEnabled
		{
			get { return m_baseFilterEnabled; }
			set
			{
				if (m_baseFilterEnabled != value)
				{
					m_baseFilterEnabled = value;
					ApplyUnlessOff();
				}
			}
		}

		/// <summary>
		/// The base filter of the bound table (each table name has its own).
		/// </summary>
		internal string CurrentTableBaseFilter
		{
			get
			{
				string filter;
				return m_baseFilters.TryGetValue(TableKey, out filter) ? filter : "";
			}
			set
			{
				m_baseFilters[TableKey] = value ?? "";
				if (m_baseFilterEnabled)
				{
					ApplyUnlessOff();
				}
			}
		}

		private string TableKey
		{
			get
			{
				DataTable table = GridDataSource.GetTable(m_grid);
				return table != null ? table.TableName : "";
			}
		}

		internal void ClearFilters()
		{
			m_busy++;
			try
			{
				foreach (DataGridViewColumn column in new List<DataGridViewColumn>(m_filters.Columns))
				{
					m_filters[column].Clear();
				}
			}
			finally
			{
				m_busy--;
			}
			m_removedFilters.Clear();
			Apply();
		}

		/// <summary>
		/// Sets the row filter from the filters now.
		/// </summary>
		internal void Apply()
		{
			m_pending = false;
			if (m_grid == null)
			{
				return;
			}
			try
			{
				GridDataSource.SetFilter(m_grid, BuildFilter());
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Filter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			if (AfterFiltersChanged != null)
			{
				AfterFiltersChanged(this, EventArgs.Empty);
			}
		}

		private void ApplyUnlessOff()
		{
			m_pending = true;
			if (m_refreshMode != RefreshMode.Off)
			{
				Apply();
			}
		}

		/// <summary>
		/// The row filter: the filters of the visible columns joined by the operator, each in
		/// parentheses, and the base filter ANDed before them when enabled.
		/// </summary>
		internal string BuildFilter()
		{
			DataTable table = GridDataSource.GetTable(m_grid);
			List<string> parts = new List<string>();
			foreach (DataGridViewColumn column in m_grid.Columns)
			{
				IGridFilter filter = m_filters[column];
				string name = GridDataSource.DataName(column);
				if (!column.Visible || filter == null || !filter.HasFilter || (table != null && !table.Columns.Contains(name)))
				{
					continue;
				}
				string expression = filter.GetFilter(name);
				if (!string.IsNullOrEmpty(expression))
				{
					parts.Add("(" + expression + ")");
				}
			}
			string result = string.Join(m_operator == LogicalOperators.And ? " AND " : " OR ", parts.ToArray());
			string baseFilter = m_baseFilterEnabled ? CurrentTableBaseFilter.Trim() : "";
			if (baseFilter.Length > 0)
			{
				result = result.Length == 0 ? "(" + baseFilter + ")" : "(" + baseFilter + ") AND (" + result + ")";
			}
			return result;
		}

		private void Attach()
		{
			GridDataSource.AddMissingColumns(m_grid);
			m_grid.Columns.CollectionChanged += new CollectionChangeEventHandler(OnColumnsChanged);
			m_grid.ColumnWidthChanged += new DataGridViewColumnEventHandler(OnColumnLayoutChanged);
			m_grid.ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(OnColumnLayoutChanged);
			m_grid.ColumnStateChanged += new DataGridViewColumnStateChangedEventHandler(OnColumnStateChanged);
			m_grid.Scroll += new ScrollEventHandler(OnGridScroll);
			m_grid.RowHeadersWidthChanged += new EventHandler(OnGridLayoutChanged);
			m_grid.SizeChanged += new EventHandler(OnGridLayoutChanged);
			// Mono raises no ColumnStateChanged when a column is hidden or shown; it repaints.
			if (Type.GetType("Mono.Runtime") != null)
				m_grid.Invalidated += new InvalidateEventHandler(OnGridInvalidated);
			SyncFilters();
			ApplyUnlessOff();
		}

		private void Detach()
		{
			m_busy++;
			RemoveFilters(true, false);
			m_busy--;
			m_removedFilters.Clear();
			m_pending = false;
			m_grid.Columns.CollectionChanged -= new CollectionChangeEventHandler(OnColumnsChanged);
			m_grid.ColumnWidthChanged -= new DataGridViewColumnEventHandler(OnColumnLayoutChanged);
			m_grid.ColumnDisplayIndexChanged -= new DataGridViewColumnEventHandler(OnColumnLayoutChanged);
			m_grid.ColumnStateChanged -= new DataGridViewColumnStateChangedEventHandler(OnColumnStateChanged);
			m_grid.Scroll -= new ScrollEventHandler(OnGridScroll);
			m_grid.RowHeadersWidthChanged -= new EventHandler(OnGridLayoutChanged);
			m_grid.SizeChanged -= new EventHandler(OnGridLayoutChanged);
			m_grid.Invalidated -= new InvalidateEventHandler(OnGridInvalidated);
			try
			{
				// The filter would stay on the view and fail on a next data source without its columns.
				GridDataSource.SetFilter(m_grid, "");
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Removes the filters whose columns left the grid (or all), noting the expression of each
		/// filter set by column name to be put back (when <paramref name="putBack"/>) and, when
		/// filters are kept, to be kept. Returns whether one of them was set.
		/// </summary>
		private bool RemoveFilters(bool all, bool putBack)
		{
			bool changed = false;
			HashSet<DataGridViewColumn> present = new HashSet<DataGridViewColumn>();
			if (!all && m_grid != null)
			{
				foreach (DataGridViewColumn column in m_grid.Columns)
				{
					present.Add(column);
				}
			}
			foreach (DataGridViewColumn column in new List<DataGridViewColumn>(m_filters.Columns))
			{
				if (present.Contains(column))
				{
					continue;
				}
				IGridFilter filter = m_filters[column];
				if (filter.HasFilter)
				{
					string expression = filter.GetFilter(GridDataSource.DataName(column));
					changed = true;
					if (putBack)
					{
						m_removedFilters[column.Name] = expression;
					}
					if (m_keepFilters)
					{
						m_keptFilters[column.Name] = expression;
					}
				}
				else if (m_keepFilters)
				{
					m_keptFilters.Remove(column.Name);
				}
				filter.Changed -= new EventHandler(OnFilterChanged);
				if (filter.FilterControl != null && filter.FilterControl.Parent == m_panel)
				{
					m_panel.Controls.Remove(filter.FilterControl);
				}
				filter.Dispose();
				m_filters.Remove(column);
			}
			return changed;
		}

		/// <summary>
		/// Makes the filters of the columns that have none; a filter whose column name is in
		/// removed filters to put back (or kept) gets that expression. Returns whether one was set.
		/// </summary>
		private bool CreateFilters()
		{
			if (m_factory == null)
			{
				return false;
			}
			bool changed = false;
			bool begun = false;
			foreach (DataGridViewColumn column in m_grid.Columns)
			{
				if (m_filters[column] != null)
				{
					continue;
				}
				if (!begun)
				{
					m_factory.BeginGridFilterCreation();
					begun = true;
				}
				IGridFilter filter = m_factory.CreateGridFilter(column);
				if (filter == null)
				{
					continue;
				}
				m_filters.Add(column, filter);
				filter.Changed += new EventHandler(OnFilterChanged);
				if (filter.FilterControl != null && !filter.UseCustomFilterPlacement)
				{
					filter.FilterControl.Visible = false;
					m_panel.Controls.Add(filter.FilterControl);
					HookControl(filter.FilterControl, true);
				}
				string expression;
				if (m_removedFilters.TryGetValue(column.Name, out expression) || (m_keepFilters && m_keptFilters.TryGetValue(column.Name, out expression)))
				{
					m_removedFilters.Remove(column.Name);
					filter.SetFilter(expression);
					changed = true;
				}
			}
			if (begun)
			{
				m_factory.EndGridFilterCreation();
			}
			return changed;
		}

		/// <summary>
		/// Removes the filters of gone columns and makes those of new ones; returns whether that
		/// changed what is filtered (the change is then handled).
		/// </summary>
		private bool SyncFilters()
		{
			bool changed;
			m_busy++;
			try
			{
				changed = RemoveFilters(false, true) | CreateFilters();
			}
			finally
			{
				m_busy--;
			}
			LayoutFilters();
			if (changed)
			{
				OnFilterChanged(this, EventArgs.Empty);
			}
			return changed;
		}

		/// <summary>
		/// Places the filter controls under or over their columns; the controls of hidden or
		/// scrolled-out columns are hidden.
		/// </summary>
		private void LayoutFilters()
		{
			if (m_grid == null)
			{
				return;
			}
			List<DataGridViewColumn> columns = new List<DataGridViewColumn>(m_filters.Columns);
			columns.Sort(delegate(DataGridViewColumn a, DataGridViewColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
			int x = m_grid.Left - m_panel.Left + Math.Max(0, (m_grid.Width - m_grid.ClientSize.Width) / 2) + (m_grid.RowHeadersVisible ? m_grid.RowHeadersWidth : 0);
			int frozenEnd = x;
			int height = 0;
			int offset = m_grid.HorizontalScrollingOffset;
			// Mono scrolls by whole columns: it draws from the column scrolled to and reports the scroll
			// bar's value as the offset, so there the offset is the width of the columns it leaves out.
			if (Type.GetType("Mono.Runtime") != null)
			{
				offset = 0;
				foreach (DataGridViewColumn column in m_grid.Columns)
				{
					if (column.Visible && m_grid.GetColumnDisplayRectangle(column.Index, false).Width == 0)
					{
						offset += column.Width + column.DividerWidth;
					}
				}
			}
			m_panel.SuspendLayout();
			foreach (DataGridViewColumn column in columns)
			{
				IGridFilter filter = m_filters[column];
				Control control = filter.UseCustomFilterPlacement ? null : filter.FilterControl;
				if (!column.Visible)
				{
					if (control != null)
					{
						control.Visible = false;
					}
					continue;
				}
				int left = column.Frozen ? x : x - offset;
				int right = left + column.Width;
				x += column.Width + column.DividerWidth;
				if (column.Frozen)
				{
					frozenEnd = x;
				}
				else
				{
					left = Math.Max(left, frozenEnd);
				}
				if (control == null)
				{
					continue;
				}
				control.Visible = right - left > 4 && left < m_panel.Width;
				if (control.Visible)
				{
					control.SetBounds(left, 1, right - left - 1, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					height = Math.Max(height, control.Height);
				}
			}
			if (height > 0)
			{
				m_panel.Height = height + 2;
			}
			m_panel.ResumeLayout();
		}

		private void HookControl(Control control, bool hook)
		{
			if (control == null)
			{
				return;
			}
			if (hook)
			{
				control.Leave += new EventHandler(OnFilterLeave);
			}
			else
			{
				control.Leave -= new EventHandler(OnFilterLeave);
			}
			HookKeys(control, hook);
		}

		private void HookKeys(Control control, bool hook)
		{
			if (hook)
			{
				control.KeyDown += new KeyEventHandler(OnFilterKeyDown);
			}
			else
			{
				control.KeyDown -= new KeyEventHandler(OnFilterKeyDown);
			}
			foreach (Control child in control.Controls)
			{
				HookKeys(child, hook);
			}
		}

		private void OnFilterChanged(object sender, EventArgs e)
		{
			if (m_busy > 0)
			{
				return;
			}
			m_pending = true;
			if (m_refreshMode == RefreshMode.OnInput)
			{
				Apply();
			}
		}

		/// <summary>
		/// A change of the factory's settings (or of its own search text) makes the filters again,
		/// keeping what they filter.
		/// </summary>
		private void OnFactoryChanged(object sender, EventArgs e)
		{
			if (m_busy > 0)
			{
				return;
			}
			bool handled = false;
			if (m_grid != null)
			{
				m_busy++;
				RemoveFilters(true, true);
				m_busy--;
				handled = SyncFilters();
			}
			if (!handled)
			{
				OnFilterChanged(sender, e);
			}
		}

		private void OnFilterKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && (m_refreshMode == RefreshMode.OnEnter || m_refreshMode == RefreshMode.OnEnterOrLeave))
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				Apply();
			}
		}

		private void OnFilterLeave(object sender, EventArgs e)
		{
			if (m_pending && (m_refreshMode == RefreshMode.OnLeave || m_refreshMode == RefreshMode.OnEnterOrLeave))
			{
				Apply();
			}
		}

		private void OnColumnsChanged(object sender, CollectionChangeEventArgs e)
		{
			if (m_initCount == 0)
			{
				SyncFilters();
			}
		}

		private void OnColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
		{
			if (e.StateChanged != DataGridViewElementStates.Visible)
			{
				return;
			}
			LayoutFilters();
			IGridFilter filter = m_filters[e.Column];
			if (filter != null && filter.HasFilter)
			{
				OnFilterChanged(this, EventArgs.Empty);
			}
		}

		private void OnColumnLayoutChanged(object sender, DataGridViewColumnEventArgs e)
		{
			LayoutFilters();
		}

		private void OnGridLayoutChanged(object sender, EventArgs e)
		{
			LayoutFilters();
		}

		private void OnGridInvalidated(object sender, InvalidateEventArgs e)
		{
			LayoutFilters();
		}

		private void OnGridScroll(object sender, ScrollEventArgs e)
		{
			if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				LayoutFilters();
			}
		}
	}
}
