using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lantara.datamngr;
using Xunit;
using static TestKit;

public class DialogTests
{
    static void Pick(Form f, dbConnectForm.ProviderType type, string provider)
    {
        var cb = (ComboBox)f.Controls.Find("cbProvider", true)[0];
        cb.SelectedItem = cb.Items.Cast<cbItemProvider>().First(i => i.ProviderType == type && i.Provider == provider);
    }

    [Fact]
    public void LoginTakesOnlyTheRightPasswordCancelGivesNoUserAndThePasswordCanChange()
    {
        FreshXmlDatabase();
        Option.Set("DB_CONNECT", "Init1", su.StrEnc("secret", "64Dv"));   // the admin's password
        CDmUser user;
        using (var ui = new Ui(f => { Type(f, "tbPassword", "wrong"); Click(f, "butOk"); },
                               f => { Type(f, "tbPassword", "secret"); Click(f, "butOk"); }))
        {
            user = dbLoginForm.Login("admin");
            Assert.Single(ui.Messages);   // the wrong password is refused, the dialog stays
        }
        Assert.Equal("admin", user.Name);
        Assert.Equal("admin", Option.GetLast("UserName"));

        using (new Ui(f => Click(f, "butCancel")))
            Assert.Null(dbLoginForm.Login("admin"));

        dbUtil.CurrentUser = user;
        using (new Ui(f => { Type(f, "tbPassword", "secret"); Type(f, "tbNewPassword", "s2"); Type(f, "tbConfirm", "s2"); Click(f, "butOk"); }))
            dbLoginForm.ChangePassword();
        using (new Ui())
            Assert.NotNull(dbUtil.dmGetUser("admin", "s2"));
    }

    [Fact]
    public void ProjectIsAddedAndMadeActiveButADuplicatePrefixIsRefused()
    {
        string db = Path.Combine(FreshXmlDatabase(), "dmdb.xml");
        DialogResult result;
        using (var ui = new Ui(
            f => { Type(f, "tbName", "Roads"); Type(f, "tbPrefix", "rd_"); Click(f, "butAdd"); },
            f => { Type(f, "tbName", "Rails"); Type(f, "tbPrefix", "rd_"); Click(f, "butAdd"); },
            f => Click(f, "butOk")))
        {
            result = new dbProjectForm().ShowDialog();
            Assert.Single(ui.Messages);
        }
        Assert.Equal(DialogResult.OK, result);
        Assert.Equal("rd_", dm.UserTablePrefix);

        var saved = new DataSet();
        saved.ReadXml(db);
        DataRow row = Assert.Single(saved.Tables[dm.ProjectTableName].Rows.Cast<DataRow>());
        Assert.Equal("Roads", row["dmName"]);
        Assert.Equal(1, row["dmActive"]);
    }

    [Fact]
    public void ConnectDialogStoresTheSourceThatDbUtilReadsAndCancelKeepsIt()
    {
        FreshXmlDatabase();
        var form = new dbConnectForm();
        using (new Ui(f =>
        {
            Pick(f, dbConnectForm.ProviderType.Odbc, "MySQL");
            Type(f, "tbConnection", "Driver={MariaDB Unicode};Server=127.0.0.1;Uid=u;Pwd=p");
            Type(f, "cbCatalog", "plans");
            Click(f, "butOk");
        }))
            Assert.Equal(DialogResult.OK, form.ShowDialog());

        string expected = "Driver={MariaDB Unicode};Server=127.0.0.1;Uid=u;Pwd=p;Database=plans;";
        Assert.Equal(expected, form.ConnectionString);
        Assert.False(dbConnectForm.IsRunning);
        Assert.Equal(dbUtil.SqlMethod.Odbc, dbUtil.CurrentSqlMethod);
        Assert.Equal(dbUtil.SqlType.MySql, dbUtil.CurrentSqlType);
        Assert.Equal(expected, dbUtil.ConnectionString);
        Assert.Equal("plans", dbUtil.CurrentCatalog);
        var ini = new IniFile(Option.IniFileName);
        Assert.Equal("odbc", ini.ReadEntry("DB_CONNECT", "SqlMethod"));
        Assert.Equal("mysql", ini.ReadEntry("DB_CONNECT", "SqlType"));
        Assert.Equal(expected, ini.ReadEntry("DB_CONNECT", "ConnectionString"));

        using (new Ui(f => { Pick(f, dbConnectForm.ProviderType.Xml, ""); Type(f, "tbFile", "/tmp/other.xml"); Click(f, "butCancel"); }))
            Assert.Equal(DialogResult.Cancel, new dbConnectForm().ShowDialog());
        Assert.Equal("odbc", ini.ReadEntry("DB_CONNECT", "SqlMethod"));
        Assert.Equal(dbUtil.SqlMethod.Odbc, dbUtil.CurrentSqlMethod);
        Assert.Equal(expected, dbUtil.ConnectionString);
    }

    [Fact]
    public void ReplaceAllEditsTheMatchingEditableCellsThroughTheGrid()
    {
        FreshXmlDatabase();
        var table = new DataTable();
        table.Columns.Add("Name");
        table.Columns.Add("Note");
        table.Columns.Add("dmFlag");   // a system column: never edited
        table.Rows.Add("Pump A", "pump room", "pump");
        table.Rows.Add("pump B", "spare", "");
        table.Rows.Add("Valve", "Pump line", "");
        using (var host = new Form())
        {
            var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, DataSource = table };
            host.Controls.Add(grid);
            var edits = new List<string>();
            grid.CellValueChanged += (s, e) => edits.Add(grid.Columns[e.ColumnIndex].Name + e.RowIndex);
            host.Show();
            var find = new FindAndReplaceForm(grid);
            find.Show(host);
            Func<string, string> column = name => string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[name].Value));

            grid.CurrentCell = grid.Rows[0].Cells["Name"];
            Type(find, "tbFind", "pump");
            Type(find, "tbReplace", "Fan");
            Check(find, "chbColumn", true);
            Check(find, "chbMatchCase", true);
            Click(find, "butReplaceAll");
            Assert.Equal("Pump A|Fan B|Valve", column("Name"));
            Assert.Equal("pump room|spare|Pump line", column("Note"));

            Check(find, "chbColumn", false);
            Check(find, "chbMatchCase", false);
            Click(find, "butReplaceAll");
            Assert.Equal("Fan A|Fan B|Valve", column("Name"));
            Assert.Equal("Fan room|spare|Fan line", column("Note"));
            Assert.Equal("pump||", column("dmFlag"));
            Assert.Equal(new[] { "Name1", "Name0", "Note0", "Note2" }, edits);
            find.Close();
        }
    }
}
