using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lantara.datamngr;
using Xunit;
using static TestKit;

// The SQL path: ODBC to a MariaDB server, SqlType mysql. `.ci/mariadb` starts one and prints the
// connection string for DM_TEST_ODBC; without that variable these tests return at once.
public class SqlTests
{
    static readonly string Odbc = Environment.GetEnvironmentVariable("DM_TEST_ODBC");

    // Straight to the server, beside the code under test: clears databases and reads what was
    // written; each ? takes the next value.
    static DataTable Sql(string sql, params object[] values)
    {
        using (var conn = new OdbcConnection(Odbc))
        {
            conn.Open();
            var command = new OdbcCommand(sql, conn);
            foreach (object value in values)
                command.Parameters.Add(new OdbcParameter { Value = value });
            var dt = new DataTable();
            dt.Load(command.ExecuteReader());
            return dt;
        }
    }

    static string[] Column(DataTable dt, string name)
    {
        return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name])).ToArray();
    }

    static void DropTables(string database)
    {
        foreach (string t in Column(Sql("select TABLE_NAME from information_schema.tables where TABLE_SCHEMA = ?", database), "TABLE_NAME"))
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
        string dwg = Drawing("VALVE", new[] { "TAG", "DN", "INSTALLED" }, new[] { "V1", "50", "2024-03-05" }, new[] { "V2", "80", "" });
        // cyrolix_datam on the empty database: the project "dm_", then the generator it offers
        // makes dm_valves, with DN an Integer and INSTALLED a Date column
        Action<DataGridView> types = grid =>
        {
            foreach (DataGridViewRow r in grid.Rows)
            {
                string name = r.IsNewRow ? "" : (string)r.Cells["fldName"].Value;
                if (name == "DN") r.Cells["fldType"].Value = "Integer";
                if (name == "INSTALLED") r.Cells["fldType"].Value = "Date";
            }
        };
        OpenGenerating("dm_", Generate("dm_valves", Path.GetDirectoryName(dwg), "plan", "VALVE", types));
        using (var ui = new Ui())
        {
            DataTable dt = dbUtil.SqlGetDataFromTable("dm_valves");   // what the grid shows: rows joined to their drawing
            Assert.Equal(new[] { "V1", "V2" }, Column(dt, "TAG"));
            Assert.Equal(new[] { "50", "80" }, Column(dt, "DN"));
            Assert.Equal(new[] { dwg, dwg }, Column(dt, "dwgPath"));
            Assert.Equal("TAG (BlockAttribute->String)", dbUtil.DmGetDescription("dm_valves", "TAG"));
            Assert.Equal(new[] { "dm_valves" }, dbUtil.GetTableList());   // the tables a default-value list can name
            Assert.Equal(new[] { "dm_valves" }, dbUtil.DmGetTablesList(dbUtil.TableType.BaseTable));   // the tree

            // cell edits, as the grid writes them
            string id = Column(dt, "dmId")[1];
            Assert.True(dbUtil.DmUpdateValue("dm_valves", "TAG", "V2's spare", "dmId=" + id));
            Assert.True(dbUtil.DmUpdateValue("dm_valves", "DN", "65", "dmId=" + id));
            Assert.True(dbUtil.DmUpdateValue("dm_valves", "INSTALLED", new DateTime(2024, 4, 1).ToString(), "dmId=" + id));
            Assert.Empty(ui.Messages);
        }
        gc.DmForm.Close();
        DataTable row = Sql("select TAG, DN, INSTALLED from dm_valves where TAG like 'V2%'");
        Assert.Equal("V2's spare", row.Rows[0]["TAG"]);
        Assert.Equal(65m, row.Rows[0]["DN"]);
        Assert.Equal(new DateTime(2024, 4, 1), row.Rows[0]["INSTALLED"]);
    }

    [Fact]
    public void AnEditedTableWhoseCreateIsRefusedGetsItsOwnValuesBackOnTheNextOk()
    {
        if (!Connect()) return;
        string dwg = Drawing("VALVE", new[] { "TAG" }, new[] { "V1" });
        // dm_valves with NOTE, a column of the user's own; then Tree ▸ Edit, a width the server
        // refuses, OK, the width put right, OK
        OpenGenerating("dm_", Generate("dm_valves", Path.GetDirectoryName(dwg), "plan", "VALVE", grid => TypeRow(grid, "NOTE")));
        Action<Form, string> ok = (f, width) =>
        {
            var grid = (DataGridView)f.Controls.Find("dgvStructure", true)[0];
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["fldName"].Value == "TAG").Cells["fldWidth"].Value = width;
            Click(f, "butOk");
        };
        using (var ui = new Ui(f => ok(f, "99999"), f => ok(f, "50")))
        {
            Assert.Equal(1, dbUtil.SqlCommand("update dm_valves set NOTE = 'kept'"));
            Call(gc.DmForm, "menuTreeEdit_Click", gc.DmForm, EventArgs.Empty);
            Assert.Contains(ui.Messages, m => m.Contains("99999"));
        }
        gc.DmForm.Close();
        Assert.Equal(new[] { "V1" }, Column(Sql("select TAG from dm_valves"), "TAG"));
        Assert.Equal(new[] { "kept" }, Column(Sql("select NOTE from dm_valves"), "NOTE"));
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
