using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
	/// <summary>
	/// Base of the DAO objects (Database, Recordset, Workspace, _DBEngine, Field, TableDef); no member of it is used.
	/// </summary>
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[Guid("0000000A-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	public interface _DAO
	{
	}

	/// <summary>
	/// Base of Databases; no member of it is used.
	/// </summary>
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[Guid("000000A0-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	public interface _Collection
	{
	}

	/// <summary>
	/// Base of the collections Fields, TableDefs and Workspaces; no member of it is used.
	/// </summary>
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[Guid("000000A2-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	public interface _DynaCollection
	{
	}

	/// <summary>
	/// A column of a table or of a recordset's current row; Type is a DataTypeEnum value.
	/// </summary>
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[DefaultMember("Value")]
	[Guid("00000051-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	public interface Field : _DAO
	{
		[DispId(0)]
		object Value
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(1610809345)]
		short Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809345)]
			get;
		}

		[DispId(1610809347)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809347)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[DefaultMember("Fields")]
	[Guid("00000049-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	public interface TableDef : _DAO
	{
		[DispId(0)]
		Fields Fields
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(1610809350)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809350)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}
}
