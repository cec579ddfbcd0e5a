using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using lantara.datamngr;
using lantara.datamngr.dman;
using lantara.datamngr.List;
using Xunit;
using static TestKit;

// The settings jobs through the window's handlers and the dialogs they open, on a new
// ini file and XML database.
public class SettingsExchangeTests
{
    // What a new start of the program reads again from the ini file.
    static void Restart()
    {
        typeof(dm).GetField("m_IsEditableNonAttributeValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        typeof(gc).GetField("m_iDecimalPlaces", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
    }

    static dmForm Window()
    {
        FreshXmlDatabase();
        Restart();
        gc.FamilitApp = Familit.DATAMAN;
        var main = new dmForm();
        gc.DmForm = main;
        return main;
    }

    // The grid options dialog of the table toolbar; OK saves them, the grid takes them, and
    // a new start shows them again.
    [Fact]
    public void GridOptionsAreSavedAppliedAndReadAgain()
    {
        dmForm main = Window();
        using (new Ui(f =>
        {
            Check(f, "chbAllowEdit", true);
            Check(f, "chbCellSelect", true);
            Check(f, "chbAllowCopyPaste", true);
            Check(f, "chbEditableNonAttributeValue", true);
            ((RadioButton)f.Controls.Find("rbZoomInsertPoint", true)[0]).Checked = true;
            Type(f, "tbZoomSize", "5");
            Type(f, "tbDecimalPlaces", "2");
            Click(f, "butOk");
        }))
            Handler(main, "tsButTableOptions_Click");
        Assert.Equal(DataGridViewSelectionMode.CellSelect, Field<DataGridView>(main, "dgv").SelectionMode);

        Restart();
        using (var f = new OptionsForm("grid"))
        {
            Assert.True(((CheckBox)f.Controls.Find("chbCellSelect", true)[0]).Checked);
            Assert.True(((CheckBox)f.Controls.Find("chbAllowCopyPaste", true)[0]).Checked);
            Assert.True(((CheckBox)f.Controls.Find("chbEditableNonAttributeValue", true)[0]).Checked);
            Assert.True(((RadioButton)f.Controls.Find("rbZoomInsertPoint", true)[0]).Checked);
            Assert.Equal("5", f.Controls.Find("tbZoomSize", true)[0].Text);
            Assert.Equal("2", f.Controls.Find("tbDecimalPlaces", true)[0].Text);
        }
        gc.DmForm = null;
    }

    // Tools ▸ Options: the general page saves the confirmations and the DWG version.
    [Fact]
    public void GeneralOptionsAreSavedAndShownAgain()
    {
        dmForm main = Window();
        using (new Ui(f =>
        {
            Check(f, "chbConfirmWriteToDwgOnImport", false);
            var cb = (ComboBox)f.Controls.Find("cbDwgVersion", true)[0];
            cb.SelectedItem = cb.Items.Cast<ComboItem>().Single(i => i.ToString() == "DWG 2007");
            Click(f, "butOk");
        }))
            Handler(main, "tsmiToolsOptions_Click");
        Assert.True(Option.GetLastBool("NoConfirmWriteToDwg"));
        Assert.Equal(Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1021, Option.DwgVersion);
        using (var f = new OptionsForm("main"))
        {
            Assert.False(((CheckBox)f.Controls.Find("chbConfirmWriteToDwgOnImport", true)[0]).Checked);
            Assert.Equal("DWG 2007", ((ComboBox)f.Controls.Find("cbDwgVersion", true)[0]).SelectedItem.ToString());
        }
        gc.DmForm = null;
    }

    // Tools ▸ Default values: a row's attribute is picked from the dialog's list with the
    // mouse, its list is edited in the list dialog, OK stores it, the dialog shows it again, and a
    // grid cell of the attribute is offered the list; a value picked from a list reaches the row
    // when another row is clicked.
    [Fact]
    public void DefaultListsAreStoredAndOfferedForTheAttribute()
    {
        string dwg = Drawing("VALVE", new[] { "TAG", "DN" }, new[] { "V1", "50" }, new[] { "V2", "80" });
        dmForm main = OpenWithTable(Path.GetDirectoryName(dwg), "plan");
        using (new Ui(f =>
        {
            var grid = (DataGridView)f.Controls.Find("dgv", true)[0];
            int r = grid.Rows.Add();
            grid.Rows[r].Cells["colTable"].Value = "*";
            grid.Rows[r].Cells["colBlock"].Value = "VALVE";
            grid.Rows[r].Cells["colAttribute"].Value = "DN";
            // "*" picked from the attribute list with the mouse; the list loses the focus to the grid,
            // where another row is clicked
            grid.CurrentCell = grid.Rows[r].Cells["colAttribute"];
            grid.BeginEdit(false);
            Field<ComboBox>(f, "cbGridCell").SelectedItem = "*";
            Handler(f, "cbGridCell_LostFocus");
            ClickCell(grid, grid.Columns["colTable"].Index, grid.NewRowIndex);
            Handler(f, "dgv_KeyDown", grid, new KeyEventArgs(Keys.Delete));   // on the empty row for a new entry: nothing to delete
            grid.CurrentCell = grid.Rows[r].Cells["colBut"];
            // The list dialog opens after this step, for the next one.
            f.BeginInvoke((Action)(() => Handler(f, "dgv_CellClick", null, new DataGridViewCellEventArgs(grid.Columns["colBut"].Index, r))));
        }, f =>
        {
            var list = (DataGridView)f.Controls.Find("dgv", true)[0];
            foreach (string v in new[] { "80", "25", "50" }) list.Rows[list.Rows.Add()].Cells[0].Value = v;
            Click(f, "butSort");
            Click(f, "butOk");
        }, f => Click(f, "butOk")))
            Handler(main, "tsmiToolsDefaultValues_Click");

        DataRow stored = dbUtil.DmGetDefaultValues().Rows.Cast<DataRow>().Single();
        Assert.Equal("*;VALVE;*;False", stored["dmName"]);
        Assert.Equal("25;50;80", stored["dmValue"]);
        using (var f = new DefaultListForm())
            Assert.Equal("25;50;80;", ((DataGridView)f.Controls.Find("dgv", true)[0]).Rows[0].Cells["colList"].Value);

        var dgv = Field<DataGridView>(main, "dgv");
        var list = Field<ComboBox>(main, "cbGridCell");
        dgv.CurrentCell = dgv["DN", 0];
        dgv.BeginEdit(false);
        Assert.True(list.Visible);
        Assert.Equal(new[] { "25", "50", "80" }, list.Items.Cast<string>());
        Assert.Equal(ComboBoxStyle.DropDownList, list.DropDownStyle);
        list.SelectedItem = "25";
        Handler(main, "cbGridCell_LostFocus");   // to the grid, where another row is clicked
        ClickCell(dgv, dgv.Columns["TAG"].Index, 1);
        Assert.Equal("25", dgv["DN", 0].Value);
        Assert.Equal("25", dbUtil.DmGetData("pr_valves", "", "dmId").Rows[0]["DN"]);
        dgv.CurrentCell = dgv["DN", 1];   // text typed after F2 goes to the grid's own editor under the list
        dgv.BeginEdit(false);
        dgv.EditingControl.Text = "50";
        ClickCell(dgv, dgv.Columns["TAG"].Index, 0);
        Assert.Equal("50", dgv["DN", 1].Value);
        using (new Ui())   // the changed drawing is saved as the window closes
            main.Close();
    }

    // Tools ▸ Drawing list: the description is edited, a path fragment replaced (also in the
    // stored drawing paths), Repair drops the drawing no table refers to, OK writes the register.
    [Fact]
    public void TheDrawingRegisterIsEditedReplacedAndRepaired()
    {
        dmForm main = Window();
        Assert.True(dbUtil.CreateTable("parts", new List<CDmColumn> {
            new CDmColumn("dmId", "INTEGER"), new CDmColumn("dmDwgId", "INTEGER"), new CDmColumn("dmHandle", "LONG") }));
        dbUtil.DmTableBaseGetId("parts");   // registered in the project, as the generator does
        dbUtil.CurrentDataSet.Tables[dm.ProjectTableName].Rows.Add(null, "Plant", "", "", 1);
        int used = dbUtil.DmGetDwgId("/old/site/plan.dwg");
        int unused = dbUtil.DmGetDwgId("/old/site/other.dwg");
        dbUtil.CurrentDataSet.Tables["parts"].Rows.Add(null, used, 42);
        dbUtil.CurrentDataSet.Tables[dbUtil.DmTableSystem].Rows.Add(null, 1, "path", "0/old/site/plan", "file", 1);

        using (new Ui(f =>
        {
            var grid = (DataGridView)f.Controls.Find("dgv", true)[0];
            grid.Rows[0].Cells["colDesc"].Value = "main plan";
            grid.CurrentCell = grid.Rows[0].Cells["colPath"];
            f.BeginInvoke((Action)(() => Click(f, "butReplace")));
        }, f =>
        {
            Type(f, "tb1", "/old/");
            Type(f, "tb2", "/new/");
            Click(f, "butOk");
        }, f =>
        {
            Click(f, "butRepair");
            Click(f, "butOk");
        }))
            Handler(main, "tsmiToolsDwgList_Click");

        DataRow dwg = dbUtil.SqlGetDataFromTable(dbUtil.DmTableDwg).Rows.Cast<DataRow>().Single();
        Assert.Equal(used.ToString(), dwg[dbUtil.DmColumnId].ToString());
        Assert.Equal("/new/site/plan.dwg", dwg["dwgPath"]);
        Assert.Equal("main plan", dwg["dmDesc"]);
        Assert.Equal("0/new/site/plan", dbUtil.DmGetSystemData("dmCategory = 'file' AND dmName = 'path'").Rows[0]["dmValue"]);
        gc.DmForm = null;
    }
}
