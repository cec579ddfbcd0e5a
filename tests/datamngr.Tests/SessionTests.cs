/*
 * Runs the session commands through Program's entry methods and the main window's private
 * handlers: opening the manager, connecting, saving, reloading, switching projects and users, and
 * the about and activation items. Each Ui scope answers the dialogs those calls open, in order,
 * with the actions it is given. Open starts dataManOpen, adds a project in the first dialog,
 * cancels the table generator that follows, and pumps messages until that cancel has run before it
 * returns the window kept in gc.DmForm. Most tests start on FreshXmlDatabase and then check the
 * static state in gc, dbUtil, dm and Option after each step. Tests that set XDG_CONFIG_HOME clear
 * it in finally, so later tests are not affected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using lantara.datamngr;
using lantara.datamngr.dman;
using Xunit;
using static TestKit;

// The session jobs through the commands and the main window's handlers,
// with the XML database in a temporary folder.
public class SessionTests
{
    // The table generator, offered whenever the tree is filled from a database without tables.
    static readonly Action<Form> Cancel = f => Click(f, "butCancel");

    /// <summary>
    /// Returns the action for the project dialog: it adds a project named prefix + "project" with
    /// that prefix and confirms, so "ot_" gives "ot_project".
    /// </summary>
    static Action<Form> AddProject(string prefix)
    {
        return f => { Type(f, "tbName", prefix + "project"); Type(f, "tbPrefix", prefix); Click(f, "butAdd"); Click(f, "butOk"); };
    }

    // The window as cyrolix_datam opens it on a fresh database, with the project "pr_"; the table
    // generator it offers on the empty database is cancelled.
    static dmForm Open(List<string> messages = null)
    {
        // gc.DmForm is static, so a window from an earlier test would otherwise still be there
        // when the next one opens.
        gc.DmForm?.Close();   // left open by a failed test
        bool done = false;
        // The first action answers the project dialog and the second the generator; done marks
        // that the last dialog has been handled.
        using (var ui = new Ui(AddProject("pr_"), f => { Click(f, "butCancel"); done = true; }))
        {
            new Program().dataManOpen();
            // Pump keeps processing window messages until done becomes true, because dataManOpen
            // returns before the dialogs are answered.
            Pump(() => done);
            messages?.AddRange(ui.Messages);
        }
        return gc.DmForm;
    }

    [Fact]
    public void CyrolixDatamOpensTheDemoWindowOnTheFirstStartsDatabaseAndClosingSavesTheLayout()
    {
        string dir = FreshXmlDatabase();
        // An empty CurrentCatalog marks a first start.
        Option.Set("DB_CONNECT", "CurrentCatalog", "");   // a first start: the database goes to the application folder
        // With the configuration folder moved to the temporary folder, the database is written to
        // dir/lantara/datamanager/dmdb.xml, which is read below.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        try
        {
            var messages = new List<string>();
            dmForm main = Open(messages);
            // The licensing library cannot confirm this installation, so the window runs as DEMO.
            Assert.Contains("Invalid installation of TurboActivate...", messages);
            Assert.True(main.Visible && !main.Modal);
            Assert.Equal("lantara - datamanager DEMO", main.Text);
            Assert.Equal("admin", dbUtil.CurrentUser.Name);   // no users: the admin is logged in silently

            var saved = new DataSet();
            saved.ReadXml(Path.Combine(dir, "lantara", "datamanager", "dmdb.xml"));
            // The tables created for the prefix pr_ and the project table are all in the saved
            // file.
            foreach (string table in new[] { "pr_system", "pr_table", "pr_dwg", dm.ProjectTableName })
                Assert.NotNull(saved.Tables[table]);

            main.Close();
            Assert.Null(gc.DmForm);   // the next cyrolix_datam opens a new window
            // Closing the window writes its size to the LastStatus section of the ini file.
            Assert.NotEqual("", new IniFile(Option.IniFileName).ReadEntry("LastStatus", "dmForm_size"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        }
    }

    [Fact]
    public void CancellingTheFirstProjectEndsTheStart()
    {
        FreshXmlDatabase();
        bool done = false;
        using (new Ui(f => { Click(f, "butCancel"); done = true; }))
        {
            new Program().dataManOpen();
            // Pumping continues until the cancel has run and the window reference has been
            // cleared.
            Pump(() => done && gc.DmForm == null);
        }
        Assert.Null(gc.DmForm);
        Assert.True(gc.IsExited);
    }

    [Fact]
    public void DbConnectSwitchesToAnotherXmlFileAndAProjectInIt()
    {
        string other = Path.Combine(FreshXmlDatabase(), "other.xml");
        // cyrolix_datam_connect as a session's first command shows the dialog translated
        foreach (string name in new[] { "m_Assembly", "m_resources" })
            typeof(gc).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        string title = null;
        using (new Ui(f => { title = f.Text; Click(f, "butCancel"); }))
            new Program().dataManConnect();
        Assert.Equal("Connect to database", title);
        dmForm main = Open();
        // Three dialogs in order: the connect dialog given the other file, the project dialog for
        // "ot_", and the generator, which is cancelled.
        using (new Ui(f => { Type(f, "tbFile", other); Click(f, "butOk"); }, AddProject("ot_"), Cancel))
            Handler(main, "tsmiDbConnect_Click");
        Assert.Equal(other, dbUtil.CurrentCatalog);
        Assert.Equal("ot_", dm.UserTablePrefix);
        // The combo shows the project added in the new file.
        Assert.Equal("ot_project", Field<ComboBox>(main, "cbProject").Text);
        Assert.True(File.Exists(other));
        main.Close();
    }

    [Fact]
    public void TheXmlDatabaseIsSavedReloadedAndReopenedFromTheRecentList()
    {
        string other = Path.Combine(FreshXmlDatabase(), "other.xml");
        dmForm main = Open();
        string first = dbUtil.CurrentCatalog;
        DataTable projects = dbUtil.CurrentDataSet.Tables[dm.ProjectTableName];
        projects.Rows[0]["dmDescription"] = "saved";
        Handler(main, "tsmiDbSave_Click");
        // This change exists only in memory, so reloading from the file must discard it.
        projects.Rows[0]["dmDescription"] = "not saved";
        using (new Ui(Cancel))
            Handler(main, "tsmiDbRefresh_Click");
        Assert.Equal("saved", dbUtil.CurrentDataSet.Tables[dm.ProjectTableName].Rows[0]["dmDescription"]);

        using (new Ui(f => { Type(f, "tbFile", other); Click(f, "butOk"); }, AddProject("ot_"), Cancel))
            Handler(main, "tsmiDbConnect_Click");
        // The drop-down handler fills the recent list, whose entries carry the catalog paths as
        // text.
        Handler(main, "tsButDb_DropDownOpening");
        ToolStripItem recent = Field<ToolStripMenuItem>(main, "tsmiDbRecent").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == first);
        // Reopening the first file brings back its project and prefix, pr_.
        using (new Ui(f => Click(f, "butOk"), Cancel))
            Handler(main, "RecentMenuItem_Click", recent);
        Assert.Equal(first, dbUtil.CurrentCatalog);
        Assert.Equal("pr_", dm.UserTablePrefix);

        // Db ▸ New database with its project dialog cancelled ends the start as a first start does
        string fresh = Path.Combine(Path.GetDirectoryName(other), "new.xml");
        // FileDialog answers the save dialog with the new path, then the project dialog is
        // cancelled.
        using (new Ui(FileDialog(fresh), Cancel))
            Handler(main, "tsmiDbNew_Click", Field<ToolStripMenuItem>(main, "tsmiDbNew"));
        Assert.True(gc.IsExited);
        Assert.Null(gc.DmForm);
        // The new file must not contain a quoted name starting with pr_, such as a table of the
        // project that was open before.
        Assert.DoesNotContain("\"pr_", File.ReadAllText(fresh));   // no table of the project open before
    }

    [Fact]
    public void TheProjectComboSwitchesThePrefixAndTheActiveProject()
    {
        FreshXmlDatabase();
        dmForm main = Open();
        using (new Ui(AddProject("ot_"), Cancel))
            Handler(main, "tsmiDbProject_Click", Field<ToolStripMenuItem>(main, "tsmiDbProject"));
        Assert.Equal("ot_", dm.UserTablePrefix);

        using (new Ui(Cancel))
            Field<ComboBox>(main, "cbProject").SelectedIndex = 0;
        Assert.Equal("pr_", dm.UserTablePrefix);
        Assert.Equal("pr_project", dbUtil.SqlGetField(dm.ProjectTableName, "dmName", "dmActive=1"));
        main.Close();
    }

    [Fact]
    public void LogoutLogsInAgainThePasswordChangesAndACancelledLoginClosesTheWindow()
    {
        FreshXmlDatabase();
        dmForm main = Open();
        // The login dialog is confirmed with the admin's empty password, then the generator is
        // cancelled.
        using (new Ui(f => Click(f, "butOk"), Cancel))   // the admin, who has no password yet
            Handler(main, "tsLabelLogout_Click");
        Assert.Equal("admin", Field<ToolStripLabel>(main, "tsLabelUserName").Text);

        using (new Ui(f => { Type(f, "tbNewPassword", "s3"); Type(f, "tbConfirm", "s3"); Click(f, "butOk"); }))
            Handler(main, "setPasswordToolStripMenuItem_Click");
        using (new Ui(Cancel))
            Handler(main, "tsLabelLogout_Click");
        Assert.Null(gc.DmForm);
        Assert.Equal("0", Option.GetLast("AutoLogin"));
        using (new Ui())
            Assert.NotNull(dbUtil.dmGetUser("admin", "s3"));
    }

    [Fact]
    public void AUserAddedToTheUserListLogsInWithOnlyTheMenusOfItsRoles()
    {
        string dwg = Drawing("VALVE", new[] { "TAG" }, new[] { "V1" });
        dmForm main = OpenWithTable(Path.GetDirectoryName(dwg), "plan");
        string typed = null;
        using (new Ui(f =>
        {
            var grid = (DataGridView)f.Controls.Find("dgvUser", true)[0];
            // The row gives joe the password pw, followed by the flags in the order of the grid's
            // columns.
            TypeRow(grid, "joe", "pw", false, false, false, true, true);
            // The row above NewRowIndex is the last row typed in, so its first cell must still
            // hold the name.
            typed = (string)grid[0, grid.NewRowIndex - 1].Value;
            Click(f, "butOk");
        }))
            Handler(main, "tsmiUserList_Click");
        Assert.Equal("joe", typed);   // the name typed into the new row is kept
        // joe logs in through the login dialog, and the generator offered afterwards is cancelled.
        using (new Ui(f => { Type(f, "tbName", "joe"); Type(f, "tbPassword", "pw"); Click(f, "butOk"); }, Cancel))
            Handler(main, "tsLabelLogout_Click");
        Assert.Equal("joe", dbUtil.CurrentUser.Name);
        Assert.False(Field<ToolStripItem>(main, "tsButDb").Enabled);
        Assert.False(Field<ToolStripItem>(main, "tsButCreateTable").Enabled);
        Assert.False(Field<ToolStripItem>(main, "tsmiUserList").Enabled);
        var tree = Field<TreeView>(main, "treeView");
        // A right click on the first table node opens the tree's context menu, where the items
        // joe's roles don't allow are hidden.
        Handler(main, "treeView_NodeMouseClick", tree, new TreeNodeMouseClickEventArgs(tree.Nodes[0].Nodes[0], MouseButtons.Right, 1, 0, 0));
        Assert.False(Field<ToolStripItem>(main, "menuTreeAdd").Available);
        Assert.False(Field<ToolStripItem>(main, "menuTreeEdit").Available);
        Field<ContextMenuStrip>(main, "contextMenuTree").Close();
        main.Close();
    }

    [Fact]
    public void AboutShowsNoKeyAndActivationAndTrialExtensionLeaveTheWindowInDemo()
    {
        // The activation tool is looked for beside the plug-in, then in the application folder;
        // the tests run a shadow copy of the plug-in, so the tool goes to the application folder.
        string dir = FreshXmlDatabase();
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        try
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TurboActivate.exe"), su.ApplicationFolder + "TurboActivate.exe");
            dmForm main = Open();
            using (var ui = new Ui())
            {
                Handler(main, "tsmiAbout_Click");
                Handler(main, "tsmiActDeact_Click");   // the activation tool runs and exits
                // The condition never holds, so Pump runs until its limit and lets the activation
                // tool's exit be handled.
                Pump(() => false, 3);
                // The About text is the only message shown.
                string about = Assert.Single(ui.Messages);
                Assert.Contains("version " + gc.GetVersion("."), about);
                Assert.DoesNotContain("ProductKey", about);
            }
            using (var ui = new Ui(f => { Type(f, "tbName", "T1ME-D-KEY"); Click(f, "butOk"); }))
            {
                Handler(main, "tsmiTrialExtension_Click");
                // The key typed into the trial extension dialog is refused, and the single message
                // says so.
                Assert.Contains("refused", Assert.Single(ui.Messages));
            }
            Assert.Equal("lantara - datamanager DEMO", main.Text);
            // The trial extension item stays available after the refusal.
            Assert.True(Field<ToolStripItem>(main, "tsmiTrialExtension").Available);
            main.Close();
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        }
    }
}
