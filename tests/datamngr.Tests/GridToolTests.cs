/*
 * Drives the main window's data grid through its private handlers, reached by reflection with the
 * TestKit helpers Field, Call and Protected, and checks which rows the grid shows afterwards. Each
 * test calls Open, which builds a drawing of four VALVE references and opens a window with a table
 * generated from them. The test then works the filter boxes, menus, headers or selected cells, and
 * reads the visible TAG values back through Tags. The static dwg field keeps the drawing's path so
 * the find-and-replace test can read the saved file again after its window is closed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using GridViewExtensions;
using lantara.datamngr;
using lantara.datamngr.dman;
using Xunit;
using static TestKit;

// The grid jobs through the main window's handlers, on a table the generator offered on a
// new database makes from VALVE references in a drawing built through the stand-in.
public class GridToolTests
{
    // cyrolix_datam on a new database: the project "pr_", then the generator it offers makes
    // pr_valves from the drawing's VALVE blocks (attributes TAG, DN, KIND).
    static string dwg;

    static dmForm Open()
    {
        // The four rows are V1 (DN 50, gate), V2 (80, ball), V3 (50, gate) and V4 (25, ball);
        // every expected tag list, group and sum in these tests is traced from these values, such
        // as 50+80+50+25 = 205.
        dwg = Drawing("VALVE", new[] { "TAG", "DN", "KIND" },
            new[] { "V1", "50", "gate" }, new[] { "V2", "80", "ball" }, new[] { "V3", "50", "gate" }, new[] { "V4", "25", "ball" });
        // The window opens on the folder that holds the new drawing, with the path kept in dwg for
        // a later read.
        return OpenWithTable(Path.GetDirectoryName(dwg), "plan");
    }

    /// <summary>
    /// The grid is the window's private field, read by reflection, so each call gets the live
    /// control.
    /// </summary>
    static FilterableDataGrid Grid(dmForm main) { return Field<FilterableDataGrid>(main, "dataGrid"); }

    static Control Box(dmForm main, string column)
    {
        FilterableDataGrid grid = Grid(main);
        // The filter control is found through the column object of the embedded view; its type
        // follows the filter mode, a TextBox for text filters and a ComboBox for list filters.
        return grid.GetGridFilters()[grid.EmbeddedDataGridView.Columns[column]].FilterControl;
    }

    // The TAG values of the rows the grid shows.
    static string Tags(dmForm main)
    {
        // DataSource.List holds only the rows that pass the current filters, in view order, so an
        // empty view gives "".
        return string.Join(",", Grid(main).DataSource.List.Cast<DataRowView>().Select(r => r["TAG"]));
    }

    static ToolStripMenuItem Item(dmForm main, string name) { return Field<ToolStripMenuItem>(main, name); }

    [Fact]
    public void TheColumnFiltersTheOperatorTheListOptionsAndTheCellValueFilterTheRows()
    {
        dmForm main = Open();
        // Only V1 and V3 have KIND gate.
        Box(main, "KIND").Text = "gate";
        Assert.Equal("V1,V3", Tags(main));
        Box(main, "DN").Text = "80";
        // The filters combine with AND, and no gate row has DN 80.
        Assert.Equal("", Tags(main));
        Call(main, "tsmiFilterOperator_Click", Item(main, "tsmiFilterOperatorOR"), EventArgs.Empty);
        // With OR, a row passes on either box: the gate rows V1 and V3, plus V2 for DN 80, listed
        // in row order.
        Assert.Equal("V1,V2,V3", Tags(main));

        // A click on the scroll bar's track, then the arrows back into the first column: each filter
        // box stays over its column.
        DataGridView dgv = Grid(main).EmbeddedDataGridView;
        // HorizontalScrollBar is a non-public property of DataGridView, so the bar is read by
        // reflection and its scroll events are raised on it directly.
        var bar = (ScrollBar)typeof(DataGridView).GetProperty("HorizontalScrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dgv);
        // The arguments are the old and new values: a large jump from 0 to 250, then a small step
        // back from 105 to 95.
        Protected(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.LargeIncrement, 0, 250, ScrollOrientation.HorizontalScroll));
        Protected(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.SmallDecrement, 105, 95, ScrollOrientation.HorizontalScroll));
        foreach (DataGridViewColumn column in dgv.Columns)
        {
            Control box = Box(main, column.Name);
            // Columns whose box is missing or has been scrolled out of view have nothing to line
            // up.
            if (box == null || !box.Visible) continue;
            // Points just inside both edges of the box are mapped from the box's parent to screen
            // coordinates and then to grid coordinates. A hit test there must land in the box's
            // own column, so a box shifted by part of a column fails.
            foreach (int x in new[] { box.Left + 2, box.Right - 3 })
                Assert.Equal(column.Index, dgv.HitTest(dgv.PointToClient(box.Parent.PointToScreen(new System.Drawing.Point(x, 0))).X, 5).ColumnIndex);
        }

        // The list filter, and its option that turns the lists into the text filters again.
        Call(main, "tsmiFilter_Click", Item(main, "tsmiFilterList"), EventArgs.Empty);
        // The list filter offers an empty entry followed by the distinct KIND values in sorted
        // order.
        Assert.Equal(new[] { "", "ball", "gate" }, ((ComboBox)Box(main, "KIND")).Items.Cast<object>().Select(o => o.ToString()));
        Field<CheckBox>(main, "_chkCreateDistinctFilters").Checked = false;
        // Clearing the option rebuilds the filter controls, so the KIND box becomes a TextBox
        // again.
        Assert.IsType<TextBox>(Box(main, "KIND"));

        // Grid menu ▸ Filter by cell values (cell selection): the text filter takes the cell's value.
        dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dgv.ClearSelection();
        // Only one cell is selected, the KIND cell of grid row 1, which holds ball.
        dgv["KIND", 1].Selected = true;
        using (new Ui())
            Call(main, "tsmiFilterCellValue_Click", main, EventArgs.Empty);
        Assert.Equal("ball", Box(main, "KIND").Text);
        // Both ball rows, V2 and V4, pass.
        Assert.Equal("V2,V4", Tags(main));
        main.Close();
    }

    [Fact]
    public void AFilterViewAndTheColumnLayoutAreSavedAndOpenedAgain()
    {
        dmForm main = Open();
        Box(main, "KIND").Text = "ball";
        Field<TextBox>(main, "tbView").Text = "balls";
        // The description contains a comma, an equals sign and an apostrophe, and it must come
        // back unchanged when the view is opened again.
        Field<TextBox>(main, "tbDescription").Text = "a, b = c's";
        using (new Ui())
            Call(main, "butCreateView_Click", main, EventArgs.Empty);
        var tree = Field<TreeView>(main, "treeView");
        // The project node has exactly one table under it, the generated one.
        TreeNode table = tree.Nodes[0].Nodes.Cast<TreeNode>().Single();
        tree.SelectedNode = table;
        // Selecting the table node shows every row, so the ball filter was stored with the view
        // and not with the table.
        Assert.Equal("V1,V2,V3,V4", Tags(main));
        tree.SelectedNode = table.Nodes.Cast<TreeNode>().Single(n => n.Text == "balls");
        Assert.Equal("V2,V4", Tags(main));
        Assert.Equal("ball", Box(main, "KIND").Text);
        Assert.Equal("a, b = c's", Field<TextBox>(main, "tbDescription").Text);

        // Column header menu: hide KIND, save the layout with Layout's header dragged onto InsertX's,
        // which moves it there and does not sort; the table opens with KIND hidden and the columns
        // in the saved order.
        tree.SelectedNode = table;
        DataGridView dgv = Grid(main).EmbeddedDataGridView;
        // The item's Tag carries the action and the column index together, as in "hide" followed
        // by the index of KIND.
        Call(main, "HeaderMenuItem_Click", new ToolStripMenuItem { Tag = "hide" + dgv.Columns["KIND"].Index }, EventArgs.Empty);
        Func<string, MouseEventArgs> header = name =>
        {
            var r = dgv.GetColumnDisplayRectangle(dgv.Columns[name].Index, false);
            // A single left click at the middle of the named column's header cell.
            return new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, dgv.ColumnHeadersHeight / 2, 0);
        };
        // A press on Layout's header, then a click and a release on InsertX's header, form a drag
        // that moves Layout beside InsertX.
        Protected(dgv, "OnMouseDown", header("Layout"));
        Protected(dgv, "OnMouseClick", header("InsertX"));
        Protected(dgv, "OnMouseUp", header("InsertX"));
        Func<string> order = () => string.Join(",", dgv.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name));
        string saved = order();
        Assert.Contains("InsertX,Layout,", saved);
        // An empty Sort shows that the click during the drag did not sort the table.
        Assert.Equal("", Field<DataTable>(main, "m_dt").DefaultView.Sort);
        using (new Ui())
            Call(main, "HeaderMenuItem_Click", new ToolStripMenuItem { Tag = "save" }, EventArgs.Empty);
        // Selecting another node and then the table again reloads the table with its saved layout.
        tree.SelectedNode = table.Nodes[0];
        tree.SelectedNode = table;
        Assert.Equal(saved, order());
        Assert.False(dgv.Columns["KIND"].Visible);
        Assert.True(dgv.Columns["DN"].Visible);
        main.Close();
    }

    [Fact]
    public void DuplicatesOfTheCheckedColumnsAreShownNumberedByGroup()
    {
        dmForm main = Open();
        ToolStripMenuItem dups = Item(main, "tsmiFilterDuplicity");
        // Opening the drop-down fills it with one item per column, named after the column, so
        // DropDownItems["DN"] finds it.
        Call(main, "tsmiFilterDuplicity_DropDownOpening", dups, EventArgs.Empty);
        ((ToolStripMenuItem)dups.DropDownItems["DN"]).Checked = true;
        ((ToolStripMenuItem)dups.DropDownItems["KIND"]).Checked = true;
        Call(main, "tsmiDuplicityGo_Click", main, EventArgs.Empty);
        // Only V1 and V3 share both values (50, gate); the ball rows differ in DN (80 and 25).
        Assert.Equal("V1,V3", Tags(main));
        // Both rows of the single duplicate pair carry group number 1.
        Assert.All(Grid(main).DataSource.List.Cast<DataRowView>(), r => Assert.Equal(1, r["•Duplicity"]));
        main.Close();
    }

    [Fact]
    public void RowsGroupByAClickedHeaderAndBySeveralColumnsAndExpand()
    {
        dmForm main = Open();
        // This switches to the grouping grid, dgvTree, whose group rows are counted as "#" in
        // layout.
        Call(main, "tsButGridMode_Click", main, EventArgs.Empty);
        var tree = Field<OutlookGrid>(main, "dgvTree");
        Func<string> layout = () => string.Join(" ", tree.Rows.Cast<OutlookGridRow>().Where(r => r.Visible || r.IsGroupRow)
            .Select(r => r.IsGroupRow ? "#" : r.Cells["TAG"].Value.ToString()));

        // The header click, as Mono delivers it (no CellClick for a header).
        Protected(tree, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(tree.Columns["KIND"].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
        // The click on the KIND header groups by KIND into two groups, which start collapsed, so
        // no data row is visible.
        Assert.Equal("# #", layout());
        Call(main, "tsmiGroupExpand_Click", main, EventArgs.Empty);
        // The groups come in value order, ball before gate, each with its rows in table order.
        Assert.Equal("# V2 V4 # V1 V3", layout());

        // Group ▸ the DN and KIND checks, Refresh: one group per value pair.
        ToolStripDropDownItem group = Field<ToolStripDropDownItem>(main, "tsButGroup");
        Call(main, "tsButGroup_DropDownOpening", group, EventArgs.Empty);
        ((ToolStripMenuItem)group.DropDownItems["DN"]).Checked = true;
        Call(main, "tsmiGroup_Click", Item(main, "tsmiGroupRefresh"), EventArgs.Empty);
        Call(main, "tsmiGroupExpand_Click", main, EventArgs.Empty);
        // KIND stays checked from the header click, so adding DN splits the ball group by DN.
        Assert.Equal("# V4 # V2 # V1 V3", layout());   // "ball 25", "ball 80", "gate 50"
        main.Close();
    }

    [Fact]
    public void StatisticsOfTheSelectedCellsKeptByTheRightClick()
    {
        dmForm main = Open();
        DataGridView dgv = Grid(main).EmbeddedDataGridView;
        dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dgv.ClearSelection();
        for (int r = 0; r < 4; r++)
            dgv["DN", r].Selected = true;
        System.Drawing.Rectangle cell = dgv.GetCellDisplayRectangle(dgv.Columns["DN"].Index, 1, false);
        // The right click lands on the cell of row 1, which is already selected, and the selection
        // of four cells must survive it.
        Protected(dgv, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, cell.X + 2, cell.Y + 2, 0));
        Assert.Equal(4, dgv.SelectedCells.Count);

        // The Opening handler computes the statistics of the selected cells and writes them into
        // the items' texts.
        Call(main, "contextMenuMath_Opening", Field<ContextMenuStrip>(main, "contextMenuMath"), new CancelEventArgs());
        Func<string, string> item = name => Item(main, name).Text;
        Assert.EndsWith(" 205", item("tsmiMathSum"));
        // 205 / 4.0 is 51.25, converted to text the same way the item's text is.
        Assert.EndsWith(" " + (205 / 4.0), item("tsmiMathAverage"));
        Assert.EndsWith(" 80", item("tsmiMathMax"));
        Assert.EndsWith(" 25", item("tsmiMathMin"));
        Assert.EndsWith(" 4", item("tsmiMathCount"));
        main.Close();
    }

    [Fact]
    public void FindAndReplaceChangesTheGridTheTableAndTheDrawing()
    {
        dmForm main = Open();
        Call(main, "menuItemFind_Click", main, EventArgs.Empty);
        // Exactly one find form must be open after the menu click.
        FindAndReplaceForm find = Application.OpenForms.OfType<FindAndReplaceForm>().Single();
        Type(find, "tbFind", "V2");
        Type(find, "tbReplace", "V20");
        using (new Ui())   // the questions whether to save into the drawing are answered Yes
        {
            Click(find, "butReplaceAll");
            Assert.Equal("V1,V20,V3,V4", Tags(main));
            // DmGetData is ordered by dmId, so the stored TAG values come back in row order with
            // V2 replaced.
            Assert.Equal(new[] { "V1", "V20", "V3", "V4" }, dbUtil.DmGetData("pr_valves", "", "dmId").Rows.Cast<DataRow>().Select(r => r["TAG"].ToString()));
            find.Close();
            // Closing the window inside the Ui scope lets the save question that comes with the
            // close be answered as well.
            main.Close();
        }
        // A Database built without a default drawing reads the file from disk, so the check sees
        // what was written to the drawing, not what the window still holds in memory.
        using (var db = new Database(false, true))
        {
            db.ReadDwgFile(dwg, FileShare.ReadWrite, false, "");
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                var tags = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>()
                    .SelectMany(r => r.AttributeCollection.Cast<ObjectId>().Select(a => (AttributeReference)tr.GetObject(a, OpenMode.ForRead)))
                    .Where(a => a.Tag == "TAG").Select(a => a.TextString);
                Assert.Contains("V20", tags);
            }
        }
    }
}
