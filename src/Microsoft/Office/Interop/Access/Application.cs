using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access
{
	/// <summary>
	/// The Access application object as dbAccess and su hold it: the members they call are those
	/// of _Application. It is reached only through COM activation, which Mono does not provide.
	/// </summary>
	[CompilerGenerated]
	[ComVisible(false)]
	[TypeIdentifier]
	[Guid("68CCE6C0-6129-101B-AF4E-00AA003F0F07")]
	[ComImport]
	public interface Application : _Application
	{
	}
}
