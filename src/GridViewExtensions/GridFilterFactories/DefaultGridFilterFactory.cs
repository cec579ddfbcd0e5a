using System;
using System.Windows.Forms;
using GridViewExtensions.GridFilters;
using GridViewExtensions.GridFilters.EnumerationSources;

namespace GridViewExtensions.GridFilterFactories
{
	/// <summary>
	/// Makes a filter by the column type: a check box for bool, a list for an enumeration (when
	/// handled) or for a column with few distinct values (when enabled), an operator filter for
	/// numbers and dates, and the default filter type for the rest.
	/// </summary>
	public class DefaultGridFilterFactory : GridFilterFactoryBase
	{
		private bool m_createDistinctGridFilters;
		private Type m_defaultGridFilterType = typeof(TextGridFilter);
		private bool m_defaultShowDateInBetweenOperator;
		private bool m_defaultShowNumericInBetweenOperator;
		private bool m_handleEnumerationTypes;
		private int m_maximumDistinctValues = 20;

		/// <summary>
		/// Gets or sets whether a column with at most <see cref="MaximumDistinctValues"/> distinct
		/// values gets a list of them.
		/// </summary>
		public bool CreateDistinctGridFilters
		{
			get { return m_createDistinctGridFilters; }
			set { if (m_createDistinctGridFilters != value) { m_createDistinctGridFilters = value; OnChanged(); } }
		}

		/// <summary>
		/// Gets or sets the filter type (an <see cref="IGridFilter"/> with a constructor without
		/// arguments) for the columns no other filter fits.
		/// </summary>
		public Type DefaultGridFilterType
		{
			get { return m_defaultGridFilterType; }
			set { if (m_defaultGridFilterType != value) { m_defaultGridFilterType = value; OnChanged(); } }
		}

		public bool DefaultShowDateInBetweenOperator
		{
			get { return m_defaultShowDateInBetweenOperator; }
			set { if (m_defaultShowDateInBetweenOperator != value) { m_defaultShowDateInBetweenOperator = value; OnChanged(); } }
		}

		public bool DefaultShowNumericInBetweenOperator
		{
			get { return m_defaultShowNumericInBetweenOperator; }
			set { if (m_defaultShowNumericInBetweenOperator != value) { m_defaultShowNumericInBetweenOperator = value; OnChanged(); } }
		}

		public bool HandleEnumerationTypes
		{
			get { return m_handleEnumerationTypes; }
			set { if (m_handleEnumerationTypes != value) { m_handleEnumerationTypes = value; OnChanged(); } }
		}

		public int MaximumDistinctValues
		{
			get { return m_maximumDistinctValues; }
			set { if (m_maximumDistinctValues != value) { m_maximumDistinctValues = value; OnChanged(); } }
		}

		internal override IGridFilter CreateFilter(DataGridViewColumn column, Type valueType)
		{
			if (valueType == typeof(bool))
			{
				return new CheckGridFilter(false);
			}
			if (valueType.IsEnum && HandleEnumerationTypes)
			{
				return new EnumerationGridFilter(new EnumTypeSource(valueType));
			}
			if (CreateDistinctGridFilters && GridDataSource.GetDistinctValues(column, MaximumDistinctValues) != null)
			{
				return new DistinctValuesGridFilter(column, valueType, MaximumDistinctValues);
			}
			if (GridFilterBase.IsNumeric(valueType))
			{
				return new NumericGridFilter(valueType, DefaultShowNumericInBetweenOperator);
			}
			if (valueType == typeof(DateTime))
			{
				return new NumericGridFilter(valueType, DefaultShowDateInBetweenOperator);
			}
			IGridFilter filter = (IGridFilter)Activator.CreateInstance(DefaultGridFilterType ?? typeof(TextGridFilter));
			GridFilterBase known = filter as GridFilterBase;
			if (known != null)
			{
				known.ValueType = valueType;
			}
			return filter;
		}
	}
}
