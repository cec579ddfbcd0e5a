using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using lantara.datamngr;
using lantara.datamngr.dman;
using Xunit;
using static TestKit;

// The table jobs through the main window and the table generator it offers on a new
// database: three VALVE references in a drawing built through the stand-in become pr_valves.
public class TableTests
{
    // cyrolix_datam on a new database: the project "pr_", then the generator it offers makes pr_valves.
    static dmForm OpenWithValves()
    {
        string dwg = Drawing("VALVE", new[] { "TAG", "DN" }, new[] { "V1", "50" }, new[] { "V2", "80" }, new[] { "V3", "25" });
        return OpenWithTable(System.IO.Path.GetDirectoryName(dwg), "plan");
    }

    // Tree ▸ Rename, the name typed into the node's edit box, Enter.
    static void Rename(dmForm main, string name)
    {
        var tree = Field<TreeView>(main, "treeView");
        Call(main, "menuTreeRename_Click", main, EventArgs.Empty);
        tree.Controls.OfType<TextBox>().Single().Text = name;
        tree.SelectedNode.EndEdit(false);
    }

    static DataRow[] Rows(string table, string where = "")
    {
        return dbUtil.DmGetData(table, where, "dmId")?.Rows.Cast<DataRow>().ToArray() ?? new DataRow[0];
    }

    [Fact]
    public void TheGeneratorOfferedOnANewDatabaseCreatesTheTableAndFillsItFromTheBlocks()
    {
        dmForm main = OpenWithValves();
        Assert.Equal(new[] { "V1", "V2", "V3" }, Rows("pr_valves").Select(r => r["TAG"].ToString()));
        Assert.Equal(new[] { "50", "80", "25" }, Rows("pr_valves").Select(r => r["DN"].ToString()));
        Assert.All(Rows("pr_valves"), r => Assert.Equal("VALVE", r["BlockName"].ToString()));

        // Each column keeps the formula of the attribute or property it was made from.
        var formulas = Rows(dbUtil.DmTableSystem, "dmCategory='struc' AND dmName='formula'").Select(r => r["dmValue"].ToString()).ToList();
        string tag = formulas.Single(s => CAttrib.Formula2TagName(s) == "TAG");
        Assert.Equal(EntType.BlockAttribute, CAttrib.Formula2EntType(tag));
        Assert.Equal(EntType.Entity, CAttrib.Formula2EntType(formulas.Single(s => CAttrib.Formula2TagName(s) == "Block.Layer")));
        Assert.Equal("pr_valves", Field<TreeView>(main, "treeView").SelectedNode.Text);
        Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is lantara.datamngr.Components.ProgressForm);

        // The drawings' folder and file mask are stored joined as a path of this platform.
        string plan = Rows(dbUtil.DmTableDwg).Single()["dwgPath"].ToString();
        Assert.Equal("0" + System.IO.Path.Combine(System.IO.Path.GetDirectoryName(plan), "plan"), Rows(dbUtil.DmTableSystem, "dmCategory='file' AND dmName='path'").Single()["dmValue"]);

        // The toolbar's generator refuses a second table of the same name on its first page.
        using (var ui = new Ui(f => { Type(f, "tbTableName", "pr_valves"); Click(f, "butNextTable"); Click(f, "butCancel"); }))
        {
            Call(main, "tsButCreateTable_Click", main, EventArgs.Empty);
            Assert.Contains(ui.Messages, m => m.Contains("pr_valves"));
        }
        main.Close();
    }

    [Fact]
    public void HeaderClicksSortTheGrid()
    {
        dmForm main = OpenWithValves();
        var dgv = Field<DataGridView>(main, "dgv");
        var head = new DataGridViewCellMouseEventArgs(dgv.Columns["TAG"].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Call(main, "dgv_ColumnHeaderMouseClick", dgv, head);   // Mono raises only this for a header click
        Call(main, "dgv_ColumnHeaderMouseClick", dgv, head);
        Assert.Equal("TAG DESC", Field<DataTable>(main, "m_dt").DefaultView.Sort);
        Assert.Equal("V3", dgv.Rows[0].Cells["TAG"].Value);
        main.Close();
    }

    [Fact]
    public void RenamingChecksTheNameAndRenamesTheTableAndItsRegistryRow()
    {
        dmForm main = OpenWithValves();
        var tree = Field<TreeView>(main, "treeView");
        Rename(main, "pr valves 2");   // refused: the cleaned name is only offered in the status bar
        Assert.Contains("pr_valves_2", Field<ToolStripStatusLabel>(main, "tsStatus").Text);
        Assert.Equal("pr_valves", tree.SelectedNode.Text);
        Assert.True(dbUtil.ExistsTable("pr_valves"));

        Rename(main, "pr_pipes");
        Assert.Equal("pr_pipes", tree.SelectedNode.Text);
        Assert.False(dbUtil.ExistsTable("pr_valves"));
        Assert.Equal(3, Rows("pr_pipes").Length);
        Assert.Equal("pr_pipes", Rows(dbUtil.DmTableTable, "dmTableType=1").Single()["dmName"]);
        main.Close();
    }

    [Fact]
    public void RemovingATableDropsItWithItsViewsAndAllTheirSettings()
    {
        dmForm main = OpenWithValves();
        var tree = Field<TreeView>(main, "treeView");
        Field<TextBox>(main, "tbView").Text = "dn_view";
        Call(main, "butCreateView_Click", main, EventArgs.Empty);
        int view = dbUtil.DmTableGetId("dn_view", dbUtil.TableType.Filter, dbUtil.DmTableBaseGetId("pr_valves"));
        Assert.NotEmpty(Rows(dbUtil.DmTableSystem, "dmTableId=" + view));

        tree.SelectedNode = tree.Nodes[0].Nodes[0];
        using (new Ui(f => Click(f, "butCancel")))   // the question answered Yes; the emptied database offers the generator again
            Call(main, "menuTreeRemove_Click", main, EventArgs.Empty);
        Assert.False(dbUtil.ExistsTable("pr_valves"));
        Assert.Empty(Rows(dbUtil.DmTableTable));
        Assert.Empty(Rows(dbUtil.DmTableSystem, "dmTableId>0"));
        main.Close();
    }
}
