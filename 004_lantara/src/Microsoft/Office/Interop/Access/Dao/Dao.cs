namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Base of the DAO objects (Database, Recordset, Workspace, _DBEngine); no member of it is used.
    /// </summary>
    public interface _DAO
    {
    }

    /// <summary>
    /// Base of Databases; no member of it is used.
    /// </summary>
    public interface _Collection
    {
    }

    /// <summary>
    /// Base of the collections Fields, TableDefs and Workspaces; no member of it is used.
    /// </summary>
    public interface _DynaCollection
    {
    }

    /// <summary>
    /// A column of a table or of a recordset's current row; Type is a DataTypeEnum value.
    /// </summary>
    public interface Field
    {
        string Name { get; }
        short Type { get; }
        object Value { get; }
    }

    public interface TableDef
    {
        string Name { get; }
        Fields Fields { get; }
    }
}
