using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lantara.datamngr;
using Xunit;

// The SQL path: ODBC to a MariaDB server, SqlType mysql. `.ci/mariadb` starts one and prints the
// connection string for DM_TEST_ODBC; without that variable these tests return at once.
public class SqlTests
{
    static readonly string Odbc = Environment.GetEnvironmentVariable("DM_TEST_ODBC");

    // Straight to the server, beside the code under test: clears databases and reads what was written.
    static DataTable Sql(string sql)
    {
        using (var conn = new OdbcConnection(Odbc))
        {
            conn.Open();
            var dt = new DataTable();
            dt.Load(new OdbcCommand(sql, conn).ExecuteReader());
            return dt;
        }
    }

    static string[] Column(DataTable dt, string name)
    {
        return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name])).ToArray();
    }

    static void DropTables(string database)
    {
        foreach (string t in Column(Sql("select TABLE_NAME from information_schema.tables where TABLE_SCHEMA = '" + database + "'"), "TABLE_NAME"))
            Sql("drop table `" + database + "`.`" + t + "`");
    }

    // Empty databases, and a new ini with the [DB_CONNECT] keys the connect dialog stores for
    // "MySQL / MariaDB (ODBC)"; dbUtil lets go of the previous source as the dialog makes it.
    static bool Connect()
    {
        if (string.IsNullOrEmpty(Odbc)) return false;
        DropTables("dm");
        DropTables("dm2");
        dbUtil.Clear();
        Option.IniFileName = Path.Combine(Path.GetTempPath(), "dm-" + Path.GetRandomFileName() + ".ini");
        Option.Set("DB_CONNECT", "SqlMethod", "odbc");
        Option.Set("DB_CONNECT", "Provider", "MySQL");
        Option.Set("DB_CONNECT", "SqlType", "mysql");
        Option.Set("DB_CONNECT", "ConnectionString", Odbc);
        Option.Set("DB_CONNECT", "CurrentCatalog", "dm");
        gc.IsExited = false;
        dbUtil.CurrentSqlType = dbUtil.SqlType.Unknown;
        dbUtil.CurrentSqlMethod = dbUtil.SqlMethod.Unknown;
        dm.UserTablePrefix = "";
        return true;
    }

    // What the table generator's OK does (dmTableGenForm.butOk_Click): the table's settings rows,
    // its columns around the fixed ones, the table itself, then the fill from the drawings.
    static void GenerateTable(string table, string dwg, params string[][] columns)
    {
        int baseId = dbUtil.DmTableBaseGetId(table);
        Assert.True(baseId > 0);
        // file row as GetSystemTableSettings stores it: subfolder flag, folder, backslash, mask;
        // for MySQL the backslashes doubled
        string path = ("0" + Path.GetDirectoryName(dwg) + "\\" + Path.GetFileNameWithoutExtension(dwg)).Replace("\\", "\\\\");
        var rows = new List<CDmSettingRow>
        {
            new CDmSettingRow("path", path, "file", 1),
            new CDmSettingRow("design", "0", "resource", 0),
            new CDmSettingRow("source", "1.0.0.0", "resource", 0),
            new CDmSettingRow("mask", "VALVE", "block", 1),
        };
        var cols = new List<CDmColumn> { new CDmColumn(dbUtil.DmColumnId, "INTEGER") };
        int i = 0;
        foreach (string[] c in columns)   // name, type, width, attribute tag
        {
            cols.Add(new CDmColumn(c[0], c[1].ToUpper(), c[2]));
            i++;
            rows.Add(new CDmSettingRow("name", c[0], "struc", i));
            rows.Add(new CDmSettingRow("desc", "the valve's " + c[0], "struc", i));
            rows.Add(new CDmSettingRow("formula", c[3], "struc", i));
            rows.Add(new CDmSettingRow("type", c[1], "struc", i));
            rows.Add(new CDmSettingRow("width", c[2], "struc", i));
            rows.Add(new CDmSettingRow("readonly", "", "struc", i));
            rows.Add(new CDmSettingRow(c[0], "", "column", i));
        }
        cols.Add(new CDmColumn(dbUtil.DmColumnDwgId, "INTEGER"));
        cols.Add(new CDmColumn(dbUtil.DmColumnHandle, "LONG"));
        cols.Add(new CDmColumn(dbUtil.DmColumnFlag, "VARCHAR", 250));
        Assert.True(dbUtil.DmInsertToSystemTable(baseId, rows, "dmCategory<>'query'") >= 0);
        dbUtil.SqlTableDrop(table);
        Assert.True(dbUtil.CreateTable(table, cols));
        dbUtil.DmTableFill(table, null);
    }

    [Fact]
    public void StartCreatesTheSystemTablesInTheConnectedDatabaseEvenWhenAnotherHasThem()
    {
        if (!Connect()) return;
        foreach (string t in new[] { "dm_project", "dm_system", "dm_table", "dm_dwg" })
            Sql("create table dm2." + t + " (dmId int)");   // another database the user sees

        using (var ui = new Ui())
        {
            Assert.Equal("admin", dbUtil.CurrentUser.Name);   // the start: prepare the database, log in
            Assert.True(dbUtil.IsDmDatabase());
            Assert.Contains("dm2", Column(dbUtil.GetCatalogs(), "CATALOG_NAME"));   // the connect dialog's catalog list
            Assert.Empty(ui.Messages);
        }
        Assert.Equal(new[] { "dm_dwg", "dm_project", "dm_system", "dm_table" },
            Column(Sql("select TABLE_NAME from information_schema.tables where TABLE_SCHEMA = 'dm' order by 1"), "TABLE_NAME"));
        Assert.Equal(new[] { "dmId", "dmTableId", "dmName", "dmValue", "dmCategory", "dmPos" },
            Column(dbUtil.GetColumns("dm_system"), "COLUMN_NAME"));
    }

    [Fact]
    public void TableFromADrawingFillsListsAndTakesEditedValues()
    {
        if (!Connect()) return;
        string dwg = TestKit.Drawing("VALVE", new[] { "TAG", "DN", "DATE" }, new[] { "V1", "50", "2024-03-05" }, new[] { "V2", "80", "" });
        using (var ui = new Ui())
        {
            Assert.NotNull(dbUtil.CurrentUser);
            GenerateTable("valves", dwg, new[] { "Tag", "Varchar", "250", "TAG" }, new[] { "Dn", "Integer", "", "DN" },
                new[] { "Installed", "Date", "", "DATE" });

            DataTable dt = dbUtil.SqlGetDataFromTable("valves");   // what the grid shows: rows joined to their drawing
            Assert.Equal(new[] { "V1", "V2" }, Column(dt, "Tag"));
            Assert.Equal(new[] { "50", "80" }, Column(dt, "Dn"));
            Assert.Equal(new[] { dwg, dwg }, Column(dt, "dwgPath"));
            Assert.Equal("the valve's Tag", dbUtil.DmGetDescription("valves", "Tag"));
            Assert.Equal(new[] { "valves" }, dbUtil.GetTableList());   // the tables a default-value list can name
            Assert.Equal(new[] { "valves" }, dbUtil.DmGetTablesList(dbUtil.TableType.BaseTable));   // the tree

            // cell edits, as the grid writes them
            string id = Column(dt, "dmId")[1];
            Assert.True(dbUtil.DmUpdateValue("valves", "Tag", "V2's spare", "dmId=" + id));
            Assert.True(dbUtil.DmUpdateValue("valves", "Dn", "65", "dmId=" + id));
            Assert.True(dbUtil.DmUpdateValue("valves", "Installed", new DateTime(2024, 4, 1).ToString(), "dmId=" + id));
            Assert.Empty(ui.Messages);
        }
        DataTable row = Sql("select Tag, Dn, Installed from valves where Tag like 'V2%'");
        Assert.Equal("V2's spare", row.Rows[0]["Tag"]);
        Assert.Equal(65m, row.Rows[0]["Dn"]);
        Assert.Equal(new DateTime(2024, 4, 1), row.Rows[0]["Installed"]);
    }

    [Fact]
    public void NamedQueryIsSavedAndOpensAgain()
    {
        if (!Connect()) return;
        string sql = "SELECT dwgName, dwgPath FROM dm_dwg WHERE dwgName <> 'it''s not' ORDER BY dwgName";
        using (var ui = new Ui())
        {
            Assert.NotNull(dbUtil.CurrentUser);
            Assert.True(dbUtil.DmGetDwgId("/home/u/dwg/plan.dwg") > 0);
            Assert.NotNull(dbUtil.SqlGetData(sql, true));   // Edit SQL runs it first, then saves it under its name
            Assert.True(dbUtil.DmSetQuerySql("Plans", sql));

            Assert.Equal(new[] { "Plans" }, dbUtil.DmGetQueries());   // the tree's Queries node
            Assert.Equal(sql, dbUtil.DmGetQuerySql("Plans"));
            DataTable dt = dbUtil.SqlGetDataFromQuery("Plans");
            Assert.Equal(new[] { "/home/u/dwg/plan.dwg" }, Column(dt, "dwgPath"));
            Assert.Empty(ui.Messages);
        }
    }
}
