using System;
using System.Globalization;

namespace GridViewExtensions.GridFilters.EnumerationSources
{
	/// <summary>
	/// The values of an enumeration type; a table column of that type holds the numbers, so a
	/// value is matched by its number.
	/// </summary>
	internal class EnumTypeSource : IEnumerationSource
	{
		private readonly Type m_type;

		internal EnumTypeSource(Type enumType)
		{
			m_type = enumType;
		}

		public object[] AllValues
		{
			get
			{
				Array values = Enum.GetValues(m_type);
				object[] result = new object[values.Length];
				values.CopyTo(result, 0);
				return result;
			}
		}

		public string GetFilterFromValue(object value)
		{
			return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
		}

		public object GetValueFromFilter(string filter)
		{
			long number;
			if (long.TryParse(filter.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return Enum.ToObject(m_type, number);
			}
			return null;
		}
	}
}
