using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace lantara.datamngr
{
  public class IniFile
  {
    public string path;

    [DllImport("KERNEL32.DLL", CharSet = CharSet.Auto, SetLastError=true)]
    public static extern int GetPrivateProfileString( string lpAppName,
      string lpKeyName, string lpDefault, string lpReturnString,
      int nSize, string lpFilename);

    [DllImport("KERNEL32.DLL", CharSet = CharSet.Auto, SetLastError=true)]
    public static extern int WritePrivateProfileString(string lpAppName,
      string lpKeyName, string lpString, string lpFilename);

    [DllImport("kernel32")]
    private static extern int WritePrivateProfileSection(string section, 
      string val, string filePath);

    public IniFile(string sFile)
    {
      path = sFile;
    }

    public string FileName{ 
      get{ return path;} 
      set{ path = value;}
      }

    public void WriteEntry(string Section, string Key, string Value) 
      { 
        try{
          WritePrivateProfileString(Section, Key, Value, this.path); 
        }
				      catch( Exception ) {}
    }
    
    public string ReadEntry(string Section, string Key) 
    { 
      try {
        // The value is read into a 2048-character buffer, and the text is cut at the first NUL.
        string szValue = new string (' ', 2048);
        GetPrivateProfileString( Section, Key, "", szValue, 2048, this.path );
        return szValue.Split('\0')[0];
      }
      catch( Exception ) {}
      return "";
    }
    public int ReadEntryInt(string Section, string Key) 
    { 
      return su.String2Int( ReadEntry( Section, Key ) );
    }


    public void RemoveSection(string Section)
    {
      try{
        WritePrivateProfileSection(Section, "", this.path);
      }
				    catch( Exception ){}
    }

    /// <summary>
    /// Reads Mask1, Mask2 and so on until the first empty entry, up to 100 items.
    /// </summary>
    public string[] GetItems( string strSection, string strItemMask ) {
      ArrayList array = new ArrayList();
      string sf;
      for( int i = 1; i <= 100; i++) {
        sf = ReadEntry( strSection, strItemMask + i.ToString() );
        if( string.IsNullOrEmpty( sf) )
          break;
        array.Add( sf );
      }
      return (string[])array.ToArray( typeof( string ) );
    }

    public void WriteItems( string strSection, string strItemMask, string[] aValues  )
    {
      // The section is cleared first so no old entries are left behind. Empty values and "new"
      // placeholders are skipped, and the numbering stays gapless from 1.
      RemoveSection( strSection);
      int i = 0;
      foreach( string sf in aValues ){
        if( ! string.IsNullOrEmpty( sf ) && ! dm.IsValueNew( sf ) ) {
          i++;
          WriteEntry( strSection, strItemMask + i.ToString(), sf );
        }
      }
    }


  }
}
