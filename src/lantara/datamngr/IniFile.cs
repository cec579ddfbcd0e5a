/*
 * Reads and writes key/value entries in a plain-text settings file named by path. Every public
 * member goes through the private Read and Write, which rescan or rewrite the whole file on each
 * call, so nothing is cached between calls. The public wrappers swallow exceptions: a failed read
 * gives an empty string and a failed write is dropped. GetItems and WriteItems treat a section as
 * a numbered list, with keys built from a mask followed by 1, 2, 3 and so on.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace lantara.datamngr
{
  public class IniFile
  {
    /// <summary>
    /// Changing this field or FileName redirects all later reads and writes to another file.
    /// </summary>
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
          Write(Section, Key, Value);
        }
				      catch( Exception ) {}
    }
    
    /// <summary>
    /// Returns an empty string both for an absent key and when reading throws, so callers cannot
    /// tell the two apart.
    /// </summary>
    public string ReadEntry(string Section, string Key) 
    { 
      try {
        return Read(Section, Key);
      }
      catch( Exception ) {}
      return "";
    }
    public int ReadEntryInt(string Section, string Key) 
    { 
      return su.String2Int( ReadEntry( Section, Key ) );
    }


    /// <summary>
    /// A null key makes Write delete the header and every line up to the next section header.
    /// </summary>
    public void RemoveSection(string Section)
    {
      try{
        Write(Section, null, null);
      }
				    catch( Exception ){}
    }

    /// <summary>
    /// Reads strItemMask1 through strItemMask100 and stops at the first missing or empty entry, so
    /// with Item1=a, Item2=b and Item4=d only a and b come back.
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

    // The ini file is read and written in managed code (the KERNEL32 profile functions above are
    // not there on every platform): [Section] headers and Key=Value lines, names without regard to
    // case, the file created on the first write. A null Key removes the section, a null Value the key.
    private string Read(string section, string key)
    {
      // A missing file reads like a missing key.
      if (!System.IO.File.Exists(path)) return "";
      bool inSection = false;
      foreach (string line in System.IO.File.ReadAllLines(path))
      {
        string t = line.Trim();
        // Each header decides whether the following lines belong to the wanted section, so lines
        // before the first header never match.
        if (t.StartsWith("[") && t.EndsWith("]"))
          inSection = string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
        else if (inSection && t.IndexOf('=') > 0 && string.Equals(t.Substring(0, t.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
          return t.Substring(t.IndexOf('=') + 1).Trim();
      }
      return "";
    }

    private void Write(string section, string key, string value)
    {
      // The file is loaded as a list of lines, edited in memory and written back whole at the end.
      var lines = new System.Collections.Generic.List<string>(System.IO.File.Exists(path) ? System.IO.File.ReadAllLines(path) : new string[0]);
      int start = -1, end = lines.Count;
      // Finds the section: start is its header index and end is the next header after it, or the
      // line count for the last section.
      for (int i = 0; i < lines.Count; i++)
      {
        string t = lines[i].Trim();
        if (!t.StartsWith("[") || !t.EndsWith("]")) continue;
        if (start >= 0) { end = i; break; }
        if (string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase)) start = i;
      }
      if (key == null)
      {
        if (start >= 0) lines.RemoveRange(start, end - start);
      }
      else
      {
        // A section that is not there yet is appended as a new header at the end of the file.
        if (start < 0) { lines.Add("[" + section + "]"); start = lines.Count - 1; end = lines.Count; }
        int found = -1;
        for (int i = start + 1; i < end && found < 0; i++)
        {
          int eq = lines[i].IndexOf('=');
          if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase)) found = i;
        }
        if (value == null) { if (found >= 0) lines.RemoveAt(found); }
        else if (found >= 0) lines[found] = key + "=" + value;
        else
        {
          while (end > start + 1 && lines[end - 1].Trim() == "") end--;
          lines.Insert(end, key + "=" + value);
        }
      }
      System.IO.File.WriteAllLines(path, lines.ToArray());
    }

    /// <summary>
    /// Clears the section first, then writes only values that are non-empty and not dm.VAL_NEW,
    /// numbering them without gaps so GetItems reads them all back: {"a", "", "b"} becomes Item1=a
    /// and Item2=b.
    /// </summary>
    public void WriteItems( string strSection, string strItemMask, string[] aValues  )
    {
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
