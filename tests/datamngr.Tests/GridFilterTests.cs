/*
 * Drives FilterableDataGrid through the rows of one fixed DataTable. Each test binds a fresh table
 * with Bind, sets the text, combo or check state of a column's filter control that Box finds, and
 * reads back through Rows the names the BindingSource still lists. A row left out of that list is
 * one the combined row filter rejects, so each expected string pins down which rows pass a filter.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GridViewExtensions;
using GridViewExtensions.GridFilterFactories;
using GridViewExtensions.GridFilters;
using Xunit;

// The filter row of the main window: column filters combined into the row filter of
// the bound table, as dmForm binds it.
public class GridFilterTests
{
    /// <summary>
    /// The values are picked so that each filter leaves a different set of rows: a column name
    /// holding "]", a name holding a quote and brackets, two times on the same day, and rows
    /// without a date or flag.
    /// </summary>
    static DataTable Table(string name = "parts")
    {
        var t = new DataTable(name);
        t.Columns.Add("name");
        t.Columns.Add("k]nd");
        t.Columns.Add("qty", typeof(int));
        t.Columns.Add("when", typeof(DateTime));
        t.Columns.Add("done", typeof(bool));
        t.Rows.Add("alpha", "x", 1, new DateTime(2024, 3, 4, 10, 0, 0), true);
        t.Rows.Add("beta", "y", 5, new DateTime(2024, 3, 5, 10, 0, 0), false);
        // Rows.Add is given no value for "done", so it stays DBNull, as do both missing values of
        // the o'hara row.
        t.Rows.Add("alphabet", "y", 9, new DateTime(2024, 3, 5, 23, 0, 0));
        t.Rows.Add("gamma", "x", 3, new DateTime(2024, 3, 6, 0, 0, 0));
        t.Rows.Add("o'hara[1]", "", 2, DBNull.Value);
        return t;
    }

    // The way dmForm binds a table: the extender is detached while the source changes.
    static FilterableDataGrid Bind(DataTable table, IGridFilterFactory factory)
    {
        var form = new Form();
        var grid = new FilterableDataGrid { Dock = DockStyle.Fill };
        form.Controls.Add(grid);
        grid.EmbeddedDataGridView.AllowUserToAddRows = false;
        grid.FilterFactory = factory;
        grid.DataSource = new BindingSource();
        grid.Extender.DataGridView = null;
        grid.DataSource.DataSource = table;
        grid.Extender.DataGridView = grid.EmbeddedDataGridView;
        return grid;
    }

    static Control Box(FilterableDataGrid grid, string column)
    {
        return grid.GetGridFilters()[grid.EmbeddedDataGridView.Columns[column]].FilterControl;
    }

    static string Rows(FilterableDataGrid grid)
    {
        // Only rows passing the current filter are in the BindingSource's List, so this yields
        // them in table order.
        return string.Join(",", grid.DataSource.List.Cast<DataRowView>().Select(r => r["name"]));
    }

    [Fact]
    public void TextFiltersMatchAWildcardInsideAndEscapeQuotesAndBrackets()
    {
        var grid = Bind(Table(), new DefaultGridFilterFactory());
        Control name = Box(grid, "name");
        // "*" matches any run of letters inside the value: alpha lacks a "t" after its "h", so
        // only alphabet passes.
        name.Text = "a*h*t";
        Assert.Equal("alphabet", Rows(grid));
        // The value holds a quote and a bracket, and it still matches the one row that holds them.
        name.Text = "'hara[1";
        Assert.Equal("o'hara[1]", Rows(grid));
    }

    [Fact]
    public void NumericFiltersCompareAndShowBetweenAndADayIsTheWholeDay()
    {
        var factory = new DefaultGridFilterFactory { DefaultShowNumericInBetweenOperator = true };
        var grid = Bind(Table(), factory);
        var qty = Assert.IsType<NumericGridFilterControl>(Box(grid, "qty"));

        qty.ComboBox.Text = ">";
        qty.TextBox1.Text = "3";
        Assert.Equal("beta,alphabet", Rows(grid));
        // Between keeps both bounds: 2 and 5 pass along with 3, and alpha's 1 is dropped.
        qty.ComboBox.Text = "between";
        qty.TextBox2.Text = "5";
        qty.TextBox1.Text = "2";
        Assert.Equal("beta,gamma,o'hara[1]", Rows(grid));
        qty.TextBox1.Text = "";

        var when = Assert.IsType<NumericGridFilterControl>(Box(grid, "when"));
        // A date with no time keeps 10:00 and 23:00 on 5 March but drops midnight of 6 March.
        when.TextBox1.Text = new DateTime(2024, 3, 5).ToShortDateString();
        Assert.Equal("beta,alphabet", Rows(grid));
    }

    [Fact]
    public void DistinctCheckAndFullTextFactories()
    {
        // the default factory lists only columns with few distinct values
        var grid = Bind(Table(), new DefaultGridFilterFactory { CreateDistinctGridFilters = true, MaximumDistinctValues = 3 });
        // Five distinct names exceed the limit of 3, so a plain text box is used.
        Assert.IsType<TextBox>(Box(grid, "name"));
        // a Boolean column's check box: unchecked also keeps the rows with no value
        ((CheckBox)Box(grid, "done")).CheckState = CheckState.Unchecked;
        // Unchecked drops only alpha, the one true row; DBNull rows stay.
        Assert.Equal("beta,alphabet,gamma,o'hara[1]", Rows(grid));

        grid = Bind(Table(), new NullGridFilterFactory());
        ((CheckBox)Box(grid, "k]nd")).CheckState = CheckState.Unchecked;
        // Only the row whose value is empty remains.
        Assert.Equal("o'hara[1]", Rows(grid));

        var search = new FullTextSearchGridFilterFactoryTextBox();
        grid = Bind(Table(), search);
        grid.Operator = LogicalOperators.Or;
        // With Or, a row passes if any column contains "9"; only alphabet's qty does.
        search.Text = "9";
        Assert.Equal("alphabet", Rows(grid));
    }

    [Fact]
    public void BaseFilterRefreshModeAndKeptFilters()
    {
        var grid = Bind(Table(), new DefaultGridFilterFactory());
        grid.Operator = LogicalOperators.Or;
        grid.CurrentTableBaseFilter = "qty > 2";
        grid.BaseFilterEnabled = true;
        Box(grid, "name").Text = "alp";
        // The base filter still applies with Or: alpha matches "alp" but its qty of 1 fails "qty >
        // 2".
        Assert.Equal("alphabet", Rows(grid));
        grid.BaseFilterEnabled = false;

        grid.AutoRefreshMode = RefreshMode.Off;
        Box(grid, "name").Text = "gam";
        // With refresh off, typing "gam" changes nothing until RefreshFilters applies it.
        Assert.Equal("alpha,alphabet", Rows(grid));
        grid.RefreshFilters();
        Assert.Equal("gamma", Rows(grid));

        // a next table: the filter of a same-named column is kept when asked
        grid.AutoRefreshMode = RefreshMode.OnEnter;
        grid.KeepFilters = true;
        grid.Extender.DataGridView = null;
        grid.DataSource.DataSource = Table("other");
        grid.Extender.DataGridView = grid.EmbeddedDataGridView;
        // The table "other" has a "name" column too, so its "gam" filter carries over.
        Assert.Equal("gamma", Rows(grid));
    }
}
