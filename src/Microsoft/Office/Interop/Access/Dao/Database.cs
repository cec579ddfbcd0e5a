/*
 * Declares the DAO Database COM interface for .NET callers: the database name, its table
 * definitions, Close, Execute and OpenRecordset. Each member is bound by a fixed dispatch ID, and
 * string arguments and results are marshaled as BSTR. The interface extends _DAO. Its
 * DefaultMember attribute names TableDefs, which matches the dispatch ID 0 on that property.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[DefaultMember("TableDefs")]
	[Guid("00000071-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	public interface Database : _DAO
	{
		[DispId(1610809346)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610809346)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(0)]
		TableDefs TableDefs
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809358)]
		void Close();

		/// <summary>
		/// Options is an optional VARIANT, so a C# caller may pass only the query text.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809359)]
		void Execute([In][MarshalAs(UnmanagedType.BStr)] string Query, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Options);

		/// <summary>
		/// Only Name is required; Type, Options and LockEdit are optional VARIANTs that a caller
		/// may omit.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809383)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Recordset OpenRecordset([In][MarshalAs(UnmanagedType.BStr)] string Name, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Type, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Options, [In][MarshalAs(UnmanagedType.Struct)][Optional] object LockEdit);
	}
}
