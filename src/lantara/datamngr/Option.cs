/*
 * Keeps the program's settings in two IniFile instances held in static fields and created on first
 * use. The main file defaults to dataman.ini in su.ApplicationFolder, and the export-form file is
 * dataman.mcf in the same folder. Typed getters and setters wrap fixed sections such as
 * LastStatus, Export, GridView, Acad and RecentFiles, storing booleans as "1"/"0" and numbers as
 * text. Missing keys read as empty strings before any conversion, so the converters receive ""
 * rather than null. Window placement and the recent-files list go through the same entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;

namespace lantara.datamngr
{
  public class Option
  {
    /// <summary>
    /// Created by the IniFile getter through Initialize, or by setting IniFileName; IniExpForm
    /// takes its folder from this object.
    /// </summary>
    static IniFile m_iniFile = null;
    static IniFile m_iniExpForm = null;
    static public IniFile IniFile{
      get{
        if( m_iniFile == null )
          Initialize();
        return m_iniFile;
      }
    }
    static public IniFile IniExpForm{
      get {
        // Uses m_iniFile directly, so IniFile or IniFileName must have been accessed before the
        // first read of this property.
        if( m_iniExpForm == null )
          m_iniExpForm = new IniFile( su.GetDirectoryName( m_iniFile.FileName ) + "\\dataman.mcf" );
        return m_iniExpForm;
      }
    }

    static public string ExportFormFile{
      get{
        return IniExpForm.FileName;
      }
      set{
        // Assigning a path replaces the export file object outright, and every later ExpForm call
        // then uses the new file.
        m_iniExpForm = new IniFile( value );
      }
    }



    /// <summary>
    /// Returns true only on the call that creates the main file object, using the IniFileName
    /// default; later calls leave it as is and return false.
    /// </summary>
    static public bool Initialize()
    {
      if( m_iniFile != null )
        return false;
      m_iniFile = new IniFile( IniFileName);
      return true;
    }

    static public string IniFileName{
      get{ 
        // Once the file object exists, its current path takes precedence over the default.
        if( m_iniFile != null )
          return m_iniFile.FileName;
        string path = "";
        if( string.IsNullOrEmpty( path ) ){
          // The default is su.ApplicationFolder with a trailing backslash ensured, followed by
          // dataman.ini.
          path = su.ApplicationFolder;
        }
        else
        {
          path += "\\DataM";
          su.ExistsDirectory( path );
        }
        if( ! path.EndsWith( @"\" ) )
          path += @"\";
        string szFileName = "dataman.ini";
        return path + szFileName;
      } 
      set
      {
        // Setting this before first use creates the file object with the given path, so a later
        // Initialize keeps it and returns false.
        if( m_iniFile != null )
          m_iniFile.FileName = value ;
        else
          m_iniFile = new IniFile( value );
      }
    }
    static public string[] GetItems( string sSection, string sEntryPrefix ){
      return Option.IniFile.GetItems( sSection, sEntryPrefix);
    }

    static public void SetItems( string sSection, string sEntryPrefix, string[] aValues ){
      Option.IniFile.WriteItems( sSection, sEntryPrefix, aValues );
    }
    /// <summary>
    /// Puts sFile first, then adds stored entries that su.ContainsList does not report as already
    /// present, up to 10 in total; with a and b stored, adding b gives b, a.
    /// </summary>
    static public void AddRecentFile( string sFile )
    {
      string[] arr = Option.GetItems( "RecentFiles", "Item" );
      List<string> list = new List<string>();
      list.Add( sFile );
      foreach( string s in arr )
      {
        if( ! su.ContainsList( list, s ) && list.Count < 10 )
          list.Add( s );
      }
      Option.SetItems( "RecentFiles", "Item",  list.ToArray() );
    }

    static public string[] GetRecentFiles(){
      return GetItems( "RecentFiles", "Item" );
    }


    static public string[] ExpFormGetItems( string sSection, string sEntryPrefix ){
      return IniExpForm.GetItems( sSection, sEntryPrefix );
    }

    static public void ExpFormSetItems( string sSection, string sEntryPrefix, string[] aValues ){
      IniExpForm.WriteItems( sSection, sEntryPrefix, aValues );
    }

    static public void ExpFormSet( string sSection, string sEntry, object uValue ){
      IniExpForm.WriteEntry( sSection, sEntry, uValue.ToString() );
    }

    static public string ExpFormGet( string sSection, string sEntry ){
      return IniExpForm.ReadEntry( sSection, sEntry );
    }

    static public int ExpFormGetInt( string sSection, string sEntry ){
      return su.String2Int( IniExpForm.ReadEntry( sSection, sEntry ) );
    }

    static public void ExpFormRemove( string sSection ){
      IniExpForm.RemoveSection( sSection );
    }


    static public void Set( string sSection, string sEntry, object uValue ){
      Option.IniFile.WriteEntry( sSection, sEntry, uValue.ToString() );
    }

    static public string Get( string sSection, string sEntry ){
      return Option.IniFile.ReadEntry( sSection, sEntry );
    }

    static public int GetInt( string sSection, string sEntry ) {
      return su.String2Int(Get(sSection, sEntry));
    }
    static public bool GetBool( string sSection, string sEntry ) {
      return su.String2Bool((Get(sSection, sEntry)));
    }

    static public double GetDouble( string sSection, string sEntry ) {
      return su.String2Double(Get(sSection, sEntry));
    }

    /// <summary>
    /// The LastStatus, Export and GridView groups follow one pattern: string, bool ("1"/"0") and
    /// int overloads write text into their section, and the getters read it back through the su
    /// converters.
    /// </summary>
    static public void SetLast( string sEntry, string sValue ) {
      Set("LastStatus", sEntry, sValue);
    }
    static public void SetLast( string sEntry, bool bValue ) {
      SetLast(sEntry, bValue ? "1" : "0");
    }
    static public void SetLast( string sEntry, int uValue ) {
      SetLast(sEntry, uValue.ToString() );
    }
    static public string GetLast( string sEntry ) {
      return Get("LastStatus", sEntry);
    }
    static public double GetLastDouble( string sEntry ) {
      return su.String2Double( GetLast( sEntry ) );
    }
    static public int GetLastInt( string sEntry )  {
      return su.String2Int( GetLast(sEntry) );
    }
    static public bool GetLastBool(string sEntry) {
      return su.String2Bool( GetLast(sEntry) );
    }

    static public void SetExport( string sEntry, string sValue ) {
      Set("Export", sEntry, sValue);
    }
    static public void SetExport( string sEntry, bool bValue ) {
      SetExport(sEntry, bValue ? "1" : "0");
    }
    static public void SetExport( string sEntry, int uValue ) {
      SetExport(sEntry, uValue.ToString() );
    }
    static public string GetExport( string sEntry ) {
      return Get("Export", sEntry);
    }
    static public int GetExportInt( string sEntry )  {
      return su.String2Int( GetExport(sEntry) );
    }
    static public bool GetExportBool(string sEntry) {
      return su.String2Bool( GetExport(sEntry) );
    }

    public static void SetGrid( string sEntry, string sValue) {
      Set("GridView", sEntry, sValue);
    }
    public static void SetGrid( string sEntry, bool bValue ) {
      SetGrid(sEntry, bValue ? "1" : "0");
    }
    public static void SetGrid( string sEntry, int uValue ) {
      SetGrid(sEntry, uValue.ToString() );
    }

    /// <summary>
    /// Returns the enum member whose name su.Equals matches; an empty or unmatched string falls
    /// back to DwgVersion.Newest.
    /// </summary>
    public static DwgVersion GetDwgVersion( string sVersion ) {
      if( string.IsNullOrEmpty( sVersion ) )
        return DwgVersion.Newest;
      foreach( DwgVersion v in su.EnumToList<DwgVersion>() )
        if( su.Equals( sVersion, v.ToString() ) )
          return v;
      return DwgVersion.Newest;
    }

    /// <summary>
    /// Stored as the enum member's name under Acad/DwgVersion, which GetDwgVersion maps back.
    /// </summary>
    static public DwgVersion DwgVersion {
      get{
        return GetDwgVersion( Get( "Acad", "DwgVersion" ) );
      }
      set{
        Set( "Acad", "DwgVersion", value.ToString() );
      }
    }


    public static string GetGrid( string sEntry ){
      return Get("GridView", sEntry);
    }
    public static double GetGridDouble(string sEntry) {
      return su.String2Double( GetGrid( sEntry ) );
    }
    public static int GetGridInt( string sEntry )  {
      return su.String2Int( GetGrid(sEntry) );
    }
    public static bool GetGridBool(string sEntry) {
      return su.String2Bool( GetGrid(sEntry) );
    }

    public static bool ZoomAfterEdit {get{ return Option.GetGridBool("ZoomAfterEdit"); }}

    /// <summary>
    /// Writes "X,Y" to &lt;prefix&gt;_location and "Width,Height" to &lt;prefix&gt;_size in
    /// LastStatus; returns true for any non-null window, even when a write throws.
    /// </summary>
    public static bool SaveWindowStatus( Form win, string strPrefix ){
      if( win == null )
        return false;
      try {
        string strKey;
        strKey = win.Location.X.ToString() + "," + win.Location.Y.ToString();
        Option.SetLast( strPrefix + "_location", strKey );
        strKey = win.Size.Width.ToString() + "," + win.Size.Height.ToString();
        Option.SetLast( strPrefix + "_size", strKey );
      }
      catch( Exception ){}
      return true;
    }
    
    /// <summary>
    /// Returns false when either entry has no comma or an exception occurs; stored values outside
    /// the ranges below are ignored, and the checks after each block still enforce a minimum
    /// position and size.
    /// </summary>
    public static bool RestoreWindowStatus( Form win, string strPrefix ){
      if( win == null )
        return false;
      bool ret = true;
      try {
        int x0, y0;
        string strKey;
        strKey = Option.GetLast( strPrefix + "_location" );
        if( strKey.Contains( "," ) ) {
          string[] arr00 = su.String2Array( strKey, "," ,2);
          x0 = su.String2Int( arr00[0] );
          y0 = su.String2Int( arr00[1] );
          // A stored location is applied only when 0 < x < 1500 and 0 < y < 1000.
          if( x0 > 0 && y0 > 0 && x0 < 1500 && y0 < 1000 )
            win.Location = new System.Drawing.Point( x0, y0 );
        }
        else
          ret = false;
        // If either coordinate is below 10, both are reset: a stored "20,5" is applied first and
        // then moved to (10,10).
        if( win.Location.X < 10 || win.Location.Y < 10)
          win.Location = new Point( 10, 10 );

        strKey = Option.GetLast( strPrefix + "_size" );
        if( strKey.Contains( "," ) ) {
          string[] arr = su.String2Array( strKey, "," ,2);
          x0 = su.String2Int( arr[0] );
          y0 = su.String2Int( arr[1] );
          // A stored size is applied only when the width is strictly between 100 and 2500 and the
          // height strictly between 100 and 1500.
          if( x0 > 100 && y0 > 100 && x0 < 2500 && y0 < 1500 )
            win.Size = new System.Drawing.Size( x0, y0 );
        }
        else
          ret = false;
        // A window still narrower or shorter than 100 pixels is given 1000 by 500.
        if( win.Size.Width < 100 || win.Size.Height < 100)
          win.Size = new Size( 1000, 500 );
      }
      catch( Exception ){ return false;}
      return ret;
    }





  }
}
