/*
 * Lists DAO field data types by numeric code, starting at 1 and stepping by one wherever no value
 * is given.
 */
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
	[ComVisible(false)]
	[Guid("A692012E-5124-3B74-8929-14ECB6AA5D57")]
	[TypeIdentifier("4ac9e1da-5bad-4ac7-86e3-24f4cdceca28", "Microsoft.Office.Interop.Access.Dao.DataTypeEnum")]
	public enum DataTypeEnum
	{
		dbBoolean = 1,
		dbByte,
		dbInteger,
		dbLong,
		dbCurrency,
		dbSingle,
		dbDouble,
		dbDate,
		dbBinary,
		dbText,
		dbLongBinary,
		dbMemo,
		/// <summary>
		/// The explicit 15 leaves 13 and 14 unassigned, and the run then continues up to
		/// dbTimeStamp at 23.
		/// </summary>
		dbGUID = 15,
		dbBigInt,
		dbVarBinary,
		dbChar,
		dbNumeric,
		dbDecimal,
		dbFloat,
		dbTime,
		dbTimeStamp,
		/// <summary>
		/// Complex types restart at 101 and end with dbComplexText at 109.
		/// </summary>
		dbAttachment = 101,
		dbComplexByte,
		dbComplexInteger,
		dbComplexLong,
		dbComplexSingle,
		dbComplexDouble,
		dbComplexGUID,
		dbComplexDecimal,
		dbComplexText
	}
}
