/*
 * Declares the DAO Databases collection interface: a 16-bit Count and a default indexer at
 * dispatch ID 0 whose key is marshaled as a VARIANT and which returns a Database.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[Guid("00000073-0000-0010-8000-00AA006D2EA4")]
	[ComImport]
	public interface Databases : _Collection
	{
		[DispId(1610743808)]
		short Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1610743808)]
			get;
		}

		[DispId(0)]
		Database this[[In][MarshalAs(UnmanagedType.Struct)] object Item]
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
