using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using lantara.datamngr;
using Xunit;

public class GroupingTests
{
    // The header click the user makes on a group row.
    class ClickGrid : OutlookGrid
    {
        public void ClickRow(int row) { OnCellClick(new DataGridViewCellEventArgs(0, row)); }
    }

    // Rows as the grid shows them: "#" for a group header row, else the Id; hidden rows in brackets.
    static string Layout(DataGridView grid)
    {
        return string.Join(" ", grid.Rows.Cast<OutlookGridRow>().Select(r =>
        {
            string s = r.IsGroupRow ? "#" : r.Cells["Id"].Value.ToString();
            return r.Visible ? s : "(" + s + ")";
        }));
    }

    static ClickGrid GroupedByLayer()
    {
        var source = new DataGridView { AllowUserToAddRows = false };
        source.Columns.Add("Layer", "Layer");
        source.Columns.Add("Id", "Id");
        source.Rows.Add("B", 1);
        source.Rows.Add("A", 2);
        source.Rows.Add("B", 3);
        source.Rows.Add(System.DBNull.Value, 4);
        source.Rows.Add("A", 5);
        var grid = new ClickGrid { AllowUserToAddRows = false };   // as the form's Designer sets it
        grid.BindData(source, "table");
        grid.GroupTemplate.Column = grid.Columns[grid.GetColumnIndex("layer")];
        return grid;
    }

    [Fact]
    public void RowsGroupUnderSortedHeadersThatCollapse()
    {
        var grid = GroupedByLayer();
        grid.Sort(new OutlookGridRowComparer(0, ListSortDirection.Ascending));
        Assert.Equal("# 4 # 2 5 # 1 3", Layout(grid));

        grid.Sort(new OutlookGridRowComparer(0, ListSortDirection.Descending));
        Assert.Equal("# 1 3 # 2 5 # 4", Layout(grid));

        grid.ClickRow(3);
        Assert.Equal("# 1 3 # (2) (5) # 4", Layout(grid));
        grid.CollapseAll();
        Assert.Equal("# (1) (3) # (2) (5) # (4)", Layout(grid));
        grid.ClickRow(0);
        Assert.Equal("# 1 3 # (2) (5) # (4)", Layout(grid));
        grid.ExpandAll();
        Assert.Equal("# 1 3 # 2 5 # 4", Layout(grid));
    }

    [Fact]
    public void ValueSetThroughTheGridMovesTheRowOnRegrouping()
    {
        var grid = GroupedByLayer();
        grid.Sort(new OutlookGridRowComparer(0, ListSortDirection.Ascending));
        // Grid row 6 (after three headers) holds Id 1; its layer becomes A.
        Assert.True(grid.SetValue(grid.Rows[6], "Layer", "A"));
        Assert.False(grid.SetValue(grid.Rows[5], "Layer", "A"));   // a header row holds no data
        grid.Sort(new OutlookGridRowComparer(0, ListSortDirection.Ascending));
        Assert.Equal("# 4 # 1 2 5 # 3", Layout(grid));
    }
}
