/*
 * Holds a file path and a long handle, both set once in the constructor and exposed read-only.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;
using System.Data.OleDb;


namespace lantara.datamngr
{
	public class CDmRowObject
	{
		string strFile;
		long lHandle;
		
		public CDmRowObject(string _strFile, long _lHandle) {
			strFile = _strFile;
			lHandle = _lHandle;
		}
		
		public string File {get{return strFile;}}
		public long Handle{get{return lHandle;}}
	}
}
