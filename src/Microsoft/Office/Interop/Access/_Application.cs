/*
 * Declares Access Application members for creating, opening and closing the current database,
 * reaching its DAO engine and current Database, and quitting Access. Each member is bound by
 * dispatch ID, and string arguments are marshaled as BSTR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access
{
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[Guid("68CCE6C0-6129-101B-AF4E-00AA003F0F07")]
	[ComImport]
	public interface _Application
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2142)]
		void NewCurrentDatabase([In][MarshalAs(UnmanagedType.BStr)] string filepath);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2141)]
		void CloseCurrentDatabase();

		/// <summary>
		/// A call that omits the option passes acQuitSaveAll.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2016)]
		void Quit([In] AcQuitOption Option = AcQuitOption.acQuitSaveAll);

		[DispId(2110)]
		Dao._DBEngine DBEngine
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2110)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2049)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Dao.Database CurrentDb();

		/// <summary>
		/// With the defaults the file opens non-exclusively and with an empty password.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2382)]
		void OpenCurrentDatabase([In][MarshalAs(UnmanagedType.BStr)] string filepath, [In] bool Exclusive = false, [In][MarshalAs(UnmanagedType.BStr)] string bstrPassword = "");
	}
}
