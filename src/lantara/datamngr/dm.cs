/*
 * Static helpers shared by the grid and database code. They hold cached table-name prefixes and
 * option-backed marker strings, decide which DataGridView cells are read-only or hold fields, turn
 * free text into table and column names, and read and write DataRow and DataGridView values while
 * tolerating nulls. Each cache reads its option through Option once and keeps the value in a
 * static field until a setter replaces it. Most accessors catch exceptions and return an empty
 * string, null or false instead of throwing. Formula strings are recognised by the Delimiter
 * character and interpreted through CAttrib.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace lantara.datamngr
{
  public class dm
  {
    /// <summary>
    /// null means not computed yet; an empty string is a valid cached prefix.
    /// </summary>
    static string m_strUserTablePrefix = null;
    static string m_strSystemTablePrefix = null;

    static string m_strProjectTable     = null;

    public static double PI {
      get{ 
        return Math.PI;
      }
    }

    /// <summary>
    /// Degrees to radians, so 90 gives PI/2.
    /// </summary>
    public static double AsRadians(double dAngle)
    {
          return dm.PI * (dAngle / 180.0);
    }
    public static double AsDegrees(double dRadians)
    {
          return 180.0 * (dRadians / dm.PI);
    }

    public static string ProjectTableName {
      get {
        // Read once from LastStatus/ProjectTableName; an empty option becomes dm_project, which is
        // then cached.
        if( m_strProjectTable == null){
          m_strProjectTable = Option.GetLast( "ProjectTableName" );
          if( m_strProjectTable == "" )
            m_strProjectTable = "dm_project";
        }
        return m_strProjectTable;
      }
    }

    public static string UserTablePrefix {
      get {
        // Queried only if the project table exists, taking dmPrefix from the row where dmActive=1;
        // otherwise the prefix stays empty.
        if( m_strUserTablePrefix == null){
          m_strUserTablePrefix = "";
          if( dbUtil.ExistsTable( dm.ProjectTableName ) )
             m_strUserTablePrefix = dbUtil.SqlGetField( dm.ProjectTableName, "dmPrefix", "dmActive=1");
        }
        return m_strUserTablePrefix;
      }
      set {
        // Clearing the system prefix and reading it back at once rebuilds it from the new user
        // prefix.
        m_strUserTablePrefix = value;
        m_strSystemTablePrefix = null;
        string s = dm.SystemTablePrefix;
      }
    }

    public static string SystemTablePrefix {
      get {
        if( m_strSystemTablePrefix == null){
          // The user prefix followed by LastStatus/SystemTablePrefix; dm_ is used only when both
          // are empty, so user prefix ab_ with no option gives ab_.
          m_strSystemTablePrefix = dm.UserTablePrefix + Option.GetLast( "SystemTablePrefix" );
          if( m_strSystemTablePrefix == "" )
            m_strSystemTablePrefix = "dm_";
        }
        return m_strSystemTablePrefix;
      }
    }

    /// <summary>
    /// This limit and the two below return their larger value whenever gc.TrialDaysRemaining is
    /// non-zero, and the smaller one when it is zero.
    /// </summary>
    static public int UNLEGAL_MAX_ROWS {
      get {
        if (gc.TrialDaysRemaining != 0)
          return 500000;
        return 50;
      }
    }
    static public int UNLEGAL_MAX_BLOCKS {
      get {
        if (gc.TrialDaysRemaining != 0)
          return 200000;
        return 20;
      }
    }
    static public int UNLEGAL_MAX_COLUMNS {
      get {
        if (gc.TrialDaysRemaining != 0)
          return 200000;
        return 20;
      }
    }
    #region NonAttributeValue

    static public string XREF_NAME_DELIMITER {
      get {
        return "|";
      }
    }

    static public string REGAPP_BLOCK_MARK {
      get {
        return gc.GetString( "EAKL_BLOCKMARK" );
      }
    }

    static public string VAL_VARIOUS {
      get {
        return gc.GetString( "_var_" );
      }
    }
    static public string VAL_NEW {
      get {
        return gc.GetString( "_new_" );
      }
    }

    /// <summary>
    /// Exact string comparison with VAL_VARIOUS; null or empty input never matches.
    /// </summary>
    static public bool IsValueVar( string s ) {
      if( string.IsNullOrEmpty( s ) )
        return false;
      return s.Equals( VAL_VARIOUS );
    }

    static public bool IsValueNew( string s ) {
      if( string.IsNullOrEmpty( s ) )
        return false;
      return s.Equals( VAL_NEW );
    }

    static string m_strNonAttributeValue = null;
    static public string NonAttributeValue {
      get {
        // Read once from GridView/NonAttributeValue. An empty option gives a one-character default
        // marker, "1" gives an empty string that turns marker detection off, and any other text
        // becomes the marker itself.
        if( m_strNonAttributeValue == null ){
          m_strNonAttributeValue = Option.GetGrid( "NonAttributeValue" );
          if( m_strNonAttributeValue.Length == 0 )
            m_strNonAttributeValue = "¤";
          else if( m_strNonAttributeValue.Equals(  "1" ) )
            m_strNonAttributeValue = "";
        }
        return m_strNonAttributeValue;
      }
    }

    /// <summary>
    /// False for null and whenever the marker is empty, so an empty cell never counts as a
    /// non-attribute value.
    /// </summary>
    static public bool IsNonAttributeValue( string strValue ) {
      if( strValue == null )
        return false;
      if( NonAttributeValue == "" )
        return false;
      return strValue.Equals( NonAttributeValue );
    }

    /// <summary>
    /// Tri-state cache: -1 means not read yet. The first get reads the grid option from the INI.
    /// </summary>
    static int m_IsEditableNonAttributeValue = -1;
    static public bool IsEditableNonAttributeValue {
      get {
        // The first read assigns through the setter; because the cache held -1, the setter sees a
        // change and writes the value back to GridView.
        if( m_IsEditableNonAttributeValue != 0 && m_IsEditableNonAttributeValue != 1 )
          dm.IsEditableNonAttributeValue = Option.GetGridBool( "IsEditableNonAttributeValue" );
        return (m_IsEditableNonAttributeValue == 1);
      }
      set {
        int iPrevious = m_IsEditableNonAttributeValue;
        if( value  )
          m_IsEditableNonAttributeValue = 1;
        else
          m_IsEditableNonAttributeValue = 0;
        // Writes only on change, so setting the same value again leaves the INI untouched.
        if( iPrevious != m_IsEditableNonAttributeValue )
          Option.SetGrid( "IsEditableNonAttributeValue", m_IsEditableNonAttributeValue );
      }
    }
    #endregion NonAttributeValue

    /// <summary>
    /// A formula in the column Tag takes precedence and is mapped through CAttrib.Formula2EntType;
    /// the DWG name and path columns give "DWG"; anything else, including null, gives an empty
    /// string.
    /// </summary>
    static public string GetCategory( System.Windows.Forms.DataGridViewColumn col )
    {
      if( col == null )
        return "";
      if( !string.IsNullOrEmpty( col.Tag as string ) )
        return CAttrib.Formula2EntType( col.Tag as string).ToString();

      if( col.Name == dbUtil.DmColumnDwgName
        || col.Name == dbUtil.DmColumnDwgPath )
          return "DWG";

      return "";
    }

    /// <summary>
    /// A null column counts as read-only, and the DWG name and path columns are read-only
    /// regardless of their flag.
    /// </summary>
    static public bool IsReadOnly( System.Windows.Forms.DataGridViewColumn col )
    {
      try {
        if( col == null )
          return true;

        if( col.ReadOnly )
          return true;
        if( col.Name == dbUtil.DmColumnDwgName || col.Name == dbUtil.DmColumnDwgPath )
          return true;
      }
      catch {}
      return false;
    }

    /// <summary>
    /// Columns accepted by dbUtil.IsDmSystemColumn count as fields before the Tag is checked; a
    /// column with no Tag formula is not a field.
    /// </summary>
    static public bool IsField( System.Windows.Forms.DataGridViewCell cell )
    {
      try {
        if( cell == null || cell.OwningColumn == null )
          return false;

        if( dbUtil.IsDmSystemColumn( cell.OwningColumn.Name ) )
          return true;

        string strTag = cell.OwningColumn.Tag as string;
        if( string.IsNullOrEmpty( strTag ) )
          return false;
        return CAttrib.Formula2HasField( strTag );
      }
      catch {}
      return false;
    }

    /// <summary>
    /// Only acad.FormulaInsertX, FormulaInsertY and FormulaInsertZ are matched here.
    /// </summary>
    static public bool IsReadOnlyAcadAtt( string strTagName )
    {
      ArrayList formulaReadOnly = new ArrayList() {
        acad.FormulaInsertX, acad.FormulaInsertY, acad.FormulaInsertZ };
      if( formulaReadOnly.Contains( strTagName ) )
        return true;
      return false;
    }


    /// <summary>
    /// The first check that hits decides: cell and column flags, the non-attribute marker unless
    /// editing it is allowed, system names by column and by formula tag, the insert formulas, and a
    /// Layout value of Model. A null cell or column gives true; an exception gives false.
    /// </summary>
    static public bool IsReadOnly( System.Windows.Forms.DataGridViewCell cell )
    {
      try
      {
        if( cell == null || cell.OwningColumn == null )
          return true;

        if( cell.ReadOnly )
          return true;
        if( IsReadOnly( cell.OwningColumn ) )
          return true;

        // A non-string Value becomes null through the cast and never equals the marker, so only
        // string cells holding the marker are locked.
        if( !IsEditableNonAttributeValue && NonAttributeValue.Equals( cell.Value as string ) )
          return true;

        if( dbUtil.IsDmSystemColumn( cell.OwningColumn.Name ) )
          return true;

        string strTag = cell.OwningColumn.Tag as string;
        if( string.IsNullOrEmpty( strTag ) )
          return false;

        string strTagName = CAttrib.Formula2TagName( strTag );
        if( string.IsNullOrEmpty( strTagName ) )
          return false;

        if( dbUtil.IsDmSystemColumn( strTagName ) )
          return true;

        if( IsReadOnlyAcadAtt( strTagName ) ) 
          return true;

        // A Layout cell whose value is Model cannot be edited.
        if( su.Equals( acad.FormulaLayout, strTagName ) && su.Equals( "Model", su.ToString( cell.Value ) ) )
          return true;
      }
      catch {}
      return false;
    }

    // upravi meno stplca, ktore ziskal formular pre potreby tabulky, atributu
    static public string PrepareColumnName( string strName ){
      // The else binds to the inner if: acad.FormulaBlockName only loses its dots, other names
      // starting with the block category prefix lose that prefix, and the result then goes through
      // PrepareName as a column name.
      if( strName.StartsWith( acad.FormulaCategoryBlockStart )
        && strName.Length > acad.FormulaCategoryBlockStart.Length )
          if( su.Equals( strName, acad.FormulaBlockName ) )
            strName = strName.Replace( ".", "" );
          else
            strName = strName.Substring( acad.FormulaCategoryBlockStart.Length );

      return dm.PrepareName( strName, "Column" );
    }

    //odstrani vsetky nepovolene znaky z mena
    static public string RemoveInvalidChars( string strName, bool isTable )
    { 
      // Forbidden characters become spaces and double spaces are collapsed. Spaces are then
      // removed, with table names joining words by '_' and column names going through
      // su.CapitalizeWords first. The table name "my order.list" becomes my_order_list.
      try {
        if( string.IsNullOrEmpty( strName ) )
          return "";

        string strForbiden = "|=&%@#^*~`°!()+/*?;:,.[]{}'\"";
        // The hyphen is forbidden only in column names and allowed in table names.
        if( ! isTable )
          strForbiden += "-";
        char[] forbiddenChars = strForbiden.ToCharArray();
        if( strName.IndexOfAny(forbiddenChars) >= 0 ){
          foreach( char c in forbiddenChars )
            strName = strName.Replace( c, ' ');
          if( strName.Contains( "  ") )
            strName = strName.Replace( "  ", " ");
          }

        if( strName.Contains( " ") ){
          if( isTable ){
            strName = strName.Replace( " ", "_");
          }
          else{
            strName = su.CapitalizeWords( strName);
          }
          strName = strName.Replace( " ", "");
        }
        // Outside the Xml method a name must start with a letter, so 1st becomes X1st. A name made
        // only of forbidden characters is empty here; indexing it throws, the exception goes to
        // gc.DebugErrorLog, and the empty string is returned.
        if( dbUtil.CurrentSqlMethod != dbUtil.SqlMethod.Xml && ! char.IsLetter( strName[0] ) )
          strName = "X" + strName;
      }
      catch( System.Exception ex ) {
        gc.DebugErrorLog(ex, "RemoveInvalidChars '" + strName + "'" );        
      }
      return strName;
    }

    /// <summary>
    /// Steps run in this order: cleaning, an empty-name fallback, the user prefix for tables, a
    /// _USER suffix on clashes with system names, a Name suffix on listed words, ASCII conversion,
    /// and shortening to 30 characters. When gc.NoPrepareName is set, the input is returned
    /// unchanged.
    /// </summary>
    static public string PrepareName( string strName, string strType ){
      try {
        if( gc.NoPrepareName )
          return strName;
        // Only a strType that su.Equals matches with "table" selects the table rules; any other
        // type, such as Column, is handled as a column.
        bool isTable = su.Equals( strType, "table");
        strName = dm.RemoveInvalidChars( strName, isTable);
        
        // An empty result becomes strType followed by su.RandomNumber(0,10).
        if( strName.Length < 1 )
          strName = strType + su.RandomNumber(0,10).ToString();

        if( isTable ){
          string prfx = dm.UserTablePrefix;
          // With prefix ab_, orders becomes ab_orders, while a leading fragment of the prefix such
          // as ab becomes just ab_.
          if( prfx.Length > 0 && ! strName.StartsWith( prfx ) ){
            int icLen = strName.Length;
            if( icLen > 0 && icLen <= prfx.Length && prfx.StartsWith( strName ) )
              strName = dm.UserTablePrefix;
            else
              strName = dm.UserTablePrefix + strName;
          }
        }

        if( isTable ){
          if( dbUtil.IsDmSystemTable( strName ) )
            strName = strName + "_USER";
        } 
        else
          if( dbUtil.IsDmSystemColumn( strName ) )
            strName = strName + "_USER";

        // Names in this list get Name appended, so Date becomes DateName.
        if( su.ContainsList( new string[] { "Name", "Type", "Index", "Asc", "Desc", "Exists", "Number", "Numeric", "Char", "Varchar", "Date", "Count", "Counter", "Value",
                              "Continue", "Current", "Cursor", "Element", "Category", "Group", "Level", "Table", "Column", "Cluster", "Session", "Default", "Segment",
                              "Mode", "Connect", "File", "FilePath",
        }  , strName ) )
          strName = strName + "Name";
        // Outside the Xml method, any multi-byte UTF-8 character, including in the first position,
        // triggers su.StringToASCII; a name over 30 UTF-8 bytes triggers it under any method.
        if( ( ( dbUtil.CurrentSqlMethod != dbUtil.SqlMethod.Xml
          && System.Text.Encoding.UTF8.GetByteCount( strName ) > strName.Length )
            || System.Text.Encoding.UTF8.GetByteCount( strName ) > 30
            || ( dbUtil.CurrentSqlMethod != dbUtil.SqlMethod.Xml
            && System.Text.Encoding.UTF8.GetByteCount( strName.Substring(0, 1) ) > 1 ) ) )
          strName = su.StringToASCII( strName );
        // Keeps three 10-character pieces from the start, middle and end; for a 40-character name
        // these are indexes 0-9, 15-24 and 30-39, giving 30 characters.
        if( strName.Length > 30 ) {// specifically for access
          string sFirst = strName.Substring( 0, 10 );
          string sMiddle = strName.Substring( strName.Length / 2 - 5, 10 );
          string sLast = strName.Substring( strName.Length - 10 );
          strName = sFirst + sMiddle + sLast;
        }
      }
      catch( System.Exception ex ) {
        gc.DebugErrorLog(ex, "PrepareName " );
      }
      return strName;
    }

    #region FORMULA
    static public string Delimiter {
      get{ return "¸"; }
    }

    /// <summary>
    /// A string is a formula when it contains the Delimiter character anywhere.
    /// </summary>
    static public bool IsFormula( string sFormula )
    {
      if( string.IsNullOrEmpty( sFormula ) )
        return false;
      return sFormula.Contains( dm.Delimiter );
    }

    /// <summary>
    /// Prefers what CAttrib.Formula2TagName returns for the column Tag and falls back to the column
    /// Name.
    /// </summary>
    static public string Column2TagName( System.Windows.Forms.DataGridViewColumn col )
    {
      if( col == null )
        return "";
      string strTag = dm.Formula2TagName( col.Tag as string );
      if( string.IsNullOrEmpty( strTag ) )
        strTag = col.Name;
      return strTag;
    }

    static public string Formula2TagName( string sFormula )
    {
      return CAttrib.Formula2TagName( sFormula );
    }
    /// <summary>
    /// Returns the first column whose Tag gives strTag through CAttrib.Formula2TagName; if none
    /// does, strTag comes back unchanged, so callers must still check that the column exists.
    /// </summary>
    static public string Tag2ColName( System.Windows.Forms.DataGridView dgv, string strTag )
    {
      foreach( System.Windows.Forms.DataGridViewColumn col in  dgv.Columns ){
        if( strTag.Equals( CAttrib.Formula2TagName( col.Tag as string ) ) )
          return col.Name;
      }
      return strTag;
    }


    /// <summary>
    /// Works on a copy of the map so that mapValues can be changed during the loop. Each key is
    /// tried as a column name, then through Tag2ColName; keys still not found are logged and
    /// skipped. Returns false at the first cell that cannot be set, leaving earlier cells already
    /// changed.
    /// </summary>
    static public bool SetCellValues( System.Windows.Forms.DataGridViewRow row, ref Dictionary<string, string> mapValues ) {
      try {
        if( row.DataGridView == null )
          return false;

        object ob;
        Dictionary<string, string> _mapValues = new Dictionary<string, string>();
        foreach( KeyValuePair<string, string> de in mapValues )
          _mapValues.Add( de.Key, de.Value );

        string key;
        foreach( KeyValuePair<string, string> de in _mapValues ) {
          key = de.Key;
          if( !row.DataGridView.Columns.Contains( key ) ) {
            if( !row.DataGridView.Columns.Contains( key ) ) {
              key = Tag2ColName( row.DataGridView, key );
              if( !row.DataGridView.Columns.Contains( key ) ) {
                gc.DebugMsg( "WARNING SetCellValue column " + de.Key + " not found " );
                continue;
              }
              else
                gc.DebugMsg( " SetCellValue column " + de.Key + " => '" + key + "'");
            }
          }
          // The text is converted to the column's ValueType; if the converted value prints
          // differently, the caller's map receives that text so it matches what was stored.
          ob = su.String2Value( de.Value, row.DataGridView.Columns[key].ValueType );
          if( ob.ToString() != de.Value )
            mapValues[de.Key] = ob.ToString() ;
          if( !SetCellValue( row, key, ob ) )
            return false;
        }
      }
      catch( Exception ex ) { gc.DebugError( ex, "SetCellValue map "); }
      return true;
    }



    /// <summary>
    /// An unknown column or bad index throws inside the try, so the method returns false instead of
    /// raising.
    /// </summary>
    static public bool SetValue( System.Data.DataRow row, int iColumn, object oValue ){
      try {
        if( row == null )
          return false;
        if( row[iColumn] == null )
          return false;
        row[iColumn] = oValue;
        return true;
      }
      catch {}
      return false;
    }

    static public bool SetValue( System.Data.DataRow row, string sColumn, object oValue ){
      try {
        if( row == null )
          return false;
        if( row[sColumn] == null )
          return false;
        row[sColumn] = oValue;
        return true;
      }
      catch {}
      return false;
    }

    /// <summary>
    /// Clears any error text on the cell before storing the value; an index outside the row is
    /// caught and gives false.
    /// </summary>
    static public bool SetCellValue( System.Windows.Forms.DataGridViewRow row, int iColumn, object oValue ){
      try {
        if( row == null )
          return false;
        if( row.Cells[iColumn] == null )
          return false;
        System.Windows.Forms.DataGridViewCell cel = row.Cells[iColumn];
        if( cel.ErrorText.Length > 0 )
          cel.ErrorText = "";
        cel.Value = oValue;
        return true;
      }
      catch {}
      return false;
    }

    static public bool SetCellValue( System.Windows.Forms.DataGridViewRow row, string sColumn, object oValue ){
      try {
        if( row == null )
          return false;
        if( row.Cells[sColumn] == null )
          return false;
        System.Windows.Forms.DataGridViewCell cel = row.Cells[sColumn];
        if( cel.ErrorText.Length > 0 )
          cel.ErrorText = "";
        cel.Value = oValue;
        return true;
      }
      catch {}
      return false;
    }

    /// <summary>
    /// A null row, cell or value reads as false; otherwise the value's text is passed to
    /// su.String2Bool.
    /// </summary>
    static public bool GetCellValueBool( System.Windows.Forms.DataGridViewRow row, string sColumn ){
      try
		      {
        if( row == null
          || row.Cells[sColumn] == null
          || row.Cells[sColumn].Value == null)
          return false;
        return su.String2Bool( row.Cells[sColumn].Value.ToString() );
      }
      catch {}
      return false;
    }

    static public bool GetCellValueBool( System.Windows.Forms.DataGridViewRow row, int iColumn ){
      try {
        if( row == null
          || row.Cells[iColumn] == null
          || row.Cells[iColumn].Value == null)
          return false;
        return su.String2Bool( row.Cells[iColumn].Value.ToString() );
      }
      catch( Exception ex ) { gc.DebugError( ex, "GetCellValueBool"); }
      return false;
    }

    /// <summary>
    /// Returns the raw object, or an empty string when the row is null or the column cannot be
    /// read.
    /// </summary>
    static public object GetValueObject( System.Data.DataRow dr, string sColName ){
      if( dr == null )
        return "";
      try {
        object ob = dr[sColName];
        if( ob == null )
          return "";
        return ob;
      }
      catch {}
      return "";
    }

    static public string GetValue( System.Data.DataRow dr, string sColName ){
      if( dr == null )
        return "";
      try {
        object ob = dr[sColName];
        if( ob == null )
          return "";
        // Doubles are formatted with "{0}" and passed to su.Double2String; other values use
        // ToString, and TrimEnd with an empty array strips trailing white space.
        if( ob.GetType() == (0.0).GetType()
          || ob.GetType() == System.Type.GetType("System.Double", false, true) ) // double
          return su.Double2String( string.Format( "{0}", ob) );
        else
          return ob.ToString().TrimEnd(new char[] { } );
      }
      catch {}
      return "";
    }

    static public string GetCellValue( System.Windows.Forms.DataGridViewCell cell ){
      try {
        if( cell == null || cell.Value == null )
          return "";
        // Columns accepted by dbUtil.IsDmSystemColumn return their raw text and skip double
        // formatting.
        if( dbUtil.IsDmSystemColumn( cell.OwningColumn.Name ) )
          return cell.Value.ToString();

        // A double value or a double-typed column uses EditedFormattedValue, the text shown or
        // being edited, passed through su.Double2String.
        if( cell.Value.GetType() == (0.0).GetType()
          || cell.ValueType == (0.0).GetType()
          || cell.ValueType == System.Type.GetType("System.Double", false, true) ) // double
          return su.Double2String( string.Format("{0}", cell.EditedFormattedValue) );
        else
          return cell.Value.ToString();
      }
      catch {}
      return "";
    }

    static public string GetCellValue( System.Windows.Forms.DataGridViewRow row, int iColumn ){
      try {
        if( row == null )
          return "";
        return dm.GetCellValue( row.Cells[iColumn] ) ;
      }
      catch {}
      return "";
    }

    /// <summary>
    /// The DmColumnHandle cell text is passed to su.String2Long.
    /// </summary>
    static public long GetHandle( System.Windows.Forms.DataGridViewRow row ){
      return su.String2Long( dm.GetCellValue( row, dbUtil.DmColumnHandle ) );
    }

    /// <summary>
    /// Prefers the path stored in the row; otherwise the DWG id column is resolved through
    /// dbUtil.DmGetDwgPath, and a row with neither gives an empty string.
    /// </summary>
    static public string GetDwgPath( System.Windows.Forms.DataGridViewRow row ){
      string sDwgPath = dm.GetCellValue( row, dbUtil.DmColumnDwgPath );
      if( !string.IsNullOrEmpty( sDwgPath ) )
        return sDwgPath;

      string sDwgId = dm.GetCellValue( row, dbUtil.DmColumnDwgId );
      if( string.IsNullOrEmpty( sDwgId ) ){
        gc.DebugMsg("!!!!POZOR GetDwgPath - NONE DWG ID IN ROW" );
        return "";
      }
      return dbUtil.DmGetDwgPath( sDwgId );
    }

    static public string GetCellValue( System.Windows.Forms.DataGridViewRow row, string sColumn ){
      try {
        // Each failure is reported through gc.DebugMsg with the column name before an empty string
        // is returned.
        if( row == null ){
          gc.DebugMsg( "GetCellValue " + sColumn + " row == null ");
          return "";
        }
        if( row.Cells[sColumn] == null ){
          gc.DebugMsg( "GetCellValue " + sColumn + " cell == null ");
          return "";
        }
        return dm.GetCellValue( row.Cells[sColumn] );
      }
      catch( System.Exception ex ) {
        gc.DebugMsg( "GetCellValue " + sColumn + " " + ex.Message );
      }
      return "";
    }

    static public string GetCellValue( System.Windows.Forms.DataGridView dataGrid, int iRow, string strCol )
    {
      try {
        // Unlike the row overloads, a row index at or past RowCount returns null rather than an
        // empty string.
        if( dataGrid.RowCount <=  iRow )
          return null;
        return dm.GetCellValue( dataGrid.Rows[iRow], strCol ) ;
      }
      catch {}
      return null;
    }
    static public string GetCellValue( System.Windows.Forms.DataGridView dataGrid, int iRow, int iColumn )
    {
      try {
        if( dataGrid.RowCount <=  iRow )
          return null;
        return dm.GetCellValue( dataGrid.Rows[iRow], iColumn ) ;
      }
      catch {}
      return null;
    }



    /// <summary>
    /// iRow2 only sets the direction: the row moves to the nearest visible row above iRow1 when
    /// iRow2 is smaller, otherwise to the nearest visible row below; if no visible row is found,
    /// the passed iRow2 is used.
    /// </summary>
    static public bool SwapRows(System.Windows.Forms.DataGridView dgv, int iRow1, int iRow2) {
      if( iRow1 > iRow2 ) {
        for( int i = iRow1 - 1; i >= 0; i--) {
          if( dgv.Rows[i].Visible ) {
            iRow2 = i;
            break;
          }
        }
      }
      else {
        for( int i = iRow1 + 1; i < dgv.RowCount; i++) {
          if( dgv.Rows[i].Visible ) {
            iRow2 = i;
            break;
          }
        }
      }
      if( iRow1 < 0 || iRow2 < 0 || iRow1 >= dgv.RowCount || iRow2 >= dgv.RowCount )
        return false;
      try{
        // The moved row is a clone with every cell value copied in, then the original is removed
        // and the clone reinserted. With rows 3 and 5 visible and 4 hidden, SwapRows(dgv, 5, 4)
        // puts row 5 at index 3 and pushes the old row 3 down; the current cell follows the moved
        // row.
        System.Windows.Forms.DataGridViewRow row1 = (System.Windows.Forms.DataGridViewRow)dgv.Rows[iRow1].Clone();
        foreach( System.Windows.Forms.DataGridViewCell cel in dgv.Rows[iRow1].Cells )
          row1.Cells[cel.ColumnIndex].Value = cel.Value;
        dgv.Rows.RemoveAt( iRow1 );
        dgv.Rows.Insert( iRow2, row1 );
        dgv.CurrentCell = dgv.Rows[iRow2].Cells[0];
      }
      catch( System.Exception ex ) {
        gc.DebugError(ex, "SwapRows" ) ;
        return false;
      }
      // Returns false when the move throws; the exception is logged.
      return true;
    }

		    public static int CurrentRowIndex( System.Windows.Forms.DataGridView dgv )
		    {
		      // Checks the first selected row, then the current row, then the current cell, and
		      // returns -1 when none is set.
		      if( dgv.SelectedRows.Count > 0 )
		        return dgv.SelectedRows[0].Index;

		      if( dgv.CurrentRow != null )
		        return dgv.CurrentRow.Index;

		      if( dgv.CurrentCell != null)
		        return dgv.CurrentCell.RowIndex;        
		      return -1;
		    }
		    #endregion FORMULA


  }
}
