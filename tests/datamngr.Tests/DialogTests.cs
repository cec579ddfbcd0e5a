/*
 * Tests that drive the login, project and connect dialogs through TestKit's Ui, which takes the
 * steps a user would make in the dialogs opened inside its using block, with Ui.Messages
 * collecting the messages shown. Each test starts on a fresh XML database. It then checks what the
 * dialog leaves behind in dm, dbUtil, Option and the ini file.
 */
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
        // Find searches nested controls too, and [0] throws if the combo box is missing.
        var cb = (ComboBox)f.Controls.Find("cbProvider", true)[0];
        // First throws when no entry has this type and provider, so a renamed or dropped provider
        // fails the test here rather than leaving the old selection.
        cb.SelectedItem = cb.Items.Cast<cbItemProvider>().First(i => i.ProviderType == type && i.Provider == provider);
    }

    [Fact]
    public void LoginTakesOnlyTheRightPasswordAndCancelGivesNoUser()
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
        // A successful login also records the name as the last user, so the next start can offer
        // it.
        Assert.Equal("admin", Option.GetLast("UserName"));

        // Cancel returns null instead of a user, even though the password is known.
        using (new Ui(f => Click(f, "butCancel")))
            Assert.Null(dbLoginForm.Login("admin"));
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
            // Both Add clicks use the prefix "rd_", so the second is refused with exactly one
            // message, and Rails is never stored.
            Assert.Single(ui.Messages);
        }
        Assert.Equal(DialogResult.OK, result);
        // Saving with OK makes the added project active, so its prefix becomes the prefix for user
        // tables.
        Assert.Equal("rd_", dm.UserTablePrefix);

        var saved = new DataSet();
        saved.ReadXml(db);
        // Assert.Single fails if the refused Rails project was written as well.
        DataRow row = Assert.Single(saved.Tables[dm.ProjectTableName].Rows.Cast<DataRow>());
        Assert.Equal("Roads", row["dmName"]);
        Assert.Equal(1, row["dmActive"]);
    }

    [Fact]
    public void ConnectDialogStoresTheSourceThatDbUtilReadsAndCancelKeepsIt()
    {
        FreshXmlDatabase();
        // The form is kept so its ConnectionString can still be read after the dialog closes.
        var form = new dbConnectForm();
        using (new Ui(f =>
        {
            Pick(f, dbConnectForm.ProviderType.Odbc, "MySQL");
            Type(f, "tbConnection", "Driver={MariaDB Unicode};Server=127.0.0.1;Uid=u;Pwd=p");
            Type(f, "cbCatalog", "plans");
            Click(f, "butOk");
        }))
            Assert.Equal(DialogResult.OK, form.ShowDialog());

        // The catalog is appended to the typed ODBC string as ";Database=plans;".
        string expected = "Driver={MariaDB Unicode};Server=127.0.0.1;Uid=u;Pwd=p;Database=plans;";
        Assert.Equal(expected, form.ConnectionString);
        Assert.False(dbConnectForm.IsRunning);
        Assert.Equal(dbUtil.SqlMethod.Odbc, dbUtil.CurrentSqlMethod);
        Assert.Equal(dbUtil.SqlType.MySql, dbUtil.CurrentSqlType);
        Assert.Equal(expected, dbUtil.ConnectionString);
        Assert.Equal("plans", dbUtil.CurrentCatalog);
        // The ini file is read directly, which shows that the method and type are stored in lower
        // case.
        var ini = new IniFile(Option.IniFileName);
        Assert.Equal("odbc", ini.ReadEntry("DB_CONNECT", "SqlMethod"));
        Assert.Equal("mysql", ini.ReadEntry("DB_CONNECT", "SqlType"));
        Assert.Equal(expected, ini.ReadEntry("DB_CONNECT", "ConnectionString"));

        // This Cancel comes after switching to XML and entering a file, and it must leave both the
        // ini entries and dbUtil on the ODBC source.
        using (new Ui(f => { Pick(f, dbConnectForm.ProviderType.Xml, ""); Type(f, "tbFile", "/tmp/other.xml"); Click(f, "butCancel"); }))
            Assert.Equal(DialogResult.Cancel, new dbConnectForm().ShowDialog());
        Assert.Equal("odbc", ini.ReadEntry("DB_CONNECT", "SqlMethod"));
        Assert.Equal(dbUtil.SqlMethod.Odbc, dbUtil.CurrentSqlMethod);
        Assert.Equal(expected, dbUtil.ConnectionString);

        // An OLE DB string names its server before the catalog the dialog adds; opened again,
        // the dialog shows that catalog.
        string shown = null;
        using (new Ui(f => { Pick(f, dbConnectForm.ProviderType.Ole, "SQLOLEDB"); Type(f, "tbConnection", "Provider=SQLOLEDB;Data Source=srv"); Type(f, "cbCatalog", "plans"); Click(f, "butOk"); },
                      f => { shown = f.Controls.Find("cbCatalog", true)[0].Text; Click(f, "butCancel"); }))
        {
            new dbConnectForm().ShowDialog();
            new dbConnectForm().ShowDialog();
        }
        Assert.Equal("plans", shown);
    }
}
