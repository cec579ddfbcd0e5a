/*
 * Lists the Access quit choices, numbered 0 to 2 in declaration order, with COM type-identity
 * attributes for interop.
 */
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access
{
	[ComVisible(false)]
	[Guid("1451AD50-53DD-3A15-9AD4-9ABEA3E814F8")]
	[TypeIdentifier("4affc9a0-5f99-101b-af4e-00aa003f0f07", "Microsoft.Office.Interop.Access.AcQuitOption")]
	public enum AcQuitOption
	{
		acQuitPrompt,
		acQuitSaveAll,
		acQuitSaveNone
	}
}
