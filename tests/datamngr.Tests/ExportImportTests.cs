using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using lantara.datamngr;
using lantara.datamngr.dman;
using lantara.datamngr.Export;
using Xunit;
using static TestKit;

// Export ▸ Excel and Import ▸ Excel through ExportForm, with the window's table in
// an XML database; the spreadsheet program is the stand-in in stubs/Office.
public class ExportImportTests
{
    static string[] Names(DataTable t)
    {
        return t.Rows.Cast<DataRow>().Select(r => r["name"] + "=" + r["qty"]).ToArray();
    }

    // The window on a table "parts" of an XML database, rows bolt (handle 42) and nut (43) of
    // one drawing; dir is the temporary folder.
    static dmForm Parts(out string dir, out int dwg)
    {
        dir = FreshXmlDatabase();
        Assert.True(dbUtil.CreateTable("parts", new List<CDmColumn> {
            new CDmColumn("dmId", "INTEGER"), new CDmColumn("dmDwgId", "INTEGER"), new CDmColumn("dmHandle", "LONG"),
            new CDmColumn("name", "TEXT"), new CDmColumn("qty", "DOUBLE") }));
        dwg = dbUtil.DmGetDwgId(@"C:\dwg\plan.dwg");
        DataTable stored = dbUtil.CurrentDataSet.Tables["parts"];
        stored.Rows.Add(null, dwg, 42, "bolt <M8>", 4);
        stored.Rows.Add(null, dwg, 43, "nut", 12.5);
        gc.FamilitApp = Familit.DATAMAN;
        var main = new dmForm();
        typeof(dmForm).GetField("m_dt", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, dbUtil.DmGetData("parts", "", ""));
        return main;
    }

    // The dialog on the page of the given format (tabExcel, tabFormular, tabText, tabXml) for a file.
    static ExportForm Page(dmForm main, bool bExport, string page, string file)
    {
        var form = new ExportForm(main, bExport);
        var cbType = (ComboBox)form.Controls.Find("cbType", true)[0];
        cbType.SelectedItem = cbType.Items.Cast<ComboItem>().First(i => ((TabPage)i.Value).Name == page);
        form.Controls.Find("tbFile", true)[0].Text = file;
        return form;
    }

    // OK as clicked on the dialog (PerformClick needs a shown form).
    static void Ok(Form form)
    {
        Handler(form, "butOk_Click");
    }

    static bool Run(ExportForm form, string method)
    {
        return (bool)typeof(ExportForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
    }

    static DataTable Shown(dmForm main) { return main.CurrentDataTable; }

    [Fact]
    public void AnExcelExportOfATableImportsBackIntoTheTableAndTheDatabase()
    {
        var main = Parts(out string dir, out int dwg);
        string file = Path.Combine(dir, "parts.xls");
        using (var form = Page(main, true, "tabExcel", file))
        {
            Type(form, "cbExcelSheet", "parts");
            Assert.True(Run(form, "ExportXls"));
        }

        // Both the window's rows and the stored ones change before the file is read back.
        foreach (DataTable t in new[] { Shown(main), dbUtil.CurrentDataSet.Tables["parts"] })
            foreach (DataRow r in t.Rows) { r["name"] = "x"; r["qty"] = 0; }
        // OK with no sheet name is refused and leaves the dialog open for the name.
        bool open = false, imported = false;
        using (var form = Page(main, false, "tabExcel", file))
        using (new Ui(f => Click(f, "butOk"), f => { open = true; Type(f, "cbExcelSheet", "parts"); imported = Run((ExportForm)f, "ImportXls"); Click(f, "butCancel"); }))
            form.ShowDialog();
        Assert.True(open);
        Assert.True(imported);

        var expected = new[] { "bolt <M8>=4", "nut=12.5" };
        Assert.Equal(expected, Names(Shown(main)));
        Assert.Equal(expected, Names(dbUtil.CurrentDataSet.Tables["parts"]));
    }

    // Export ▸ Text (CSV) through OK: ";" when no delimiter is given; a header line; every line
    // ends with the delimiter; a value holding the delimiter is quoted.
    [Fact]
    public void CsvExportWritesTheDefaultDelimiterAndQuotesValuesHoldingIt()
    {
        var main = Parts(out string dir, out int dwg);
        Shown(main).Rows[1]["name"] = "nut;M8";
        string file = Path.Combine(dir, "parts.csv");
        using (var ui = new Ui())
        using (var form = Page(main, true, "tabText", file))
        {
            Type(form, "cbTextDelimiter", "");
            Ok(form);
            string[] lines = File.ReadAllLines(file);
            Assert.Equal("dmId;dmDwgId;dmHandle;name;qty;", lines[0]);
            Assert.EndsWith(string.Join(";", dwg, 42, "bolt <M8>", 4) + ";", lines[1]);
            Assert.EndsWith(";\"nut;M8\";12.5;", lines[2]);
        }
    }

    // Import ▸ Text (CSV): a row is matched on drawing id and handle, whatever its order or dmId;
    // a row the table lacks is skipped unless "add rows" is on; a file without the handle column
    // is refused.
    [Fact]
    public void CsvImportMatchesRowsOnDrawingAndHandle()
    {
        var main = Parts(out string dir, out int dwg);
        string file = Path.Combine(dir, "in.csv");
        File.WriteAllLines(file, new[] { "dmId;dmDwgId;dmHandle;name;qty;", "1;" + dwg + ";43;nut M10;8;", ";" + dwg + ";99;washer;1;", ";7;42;other drawing;0;" });
        using (var form = Page(main, false, "tabText", file))
            Assert.True(Run(form, "ImportCsv"));
        Assert.Equal(new[] { "bolt <M8>=4", "nut M10=8" }, Names(dbUtil.DmGetData("parts", "", "dmHandle")));

        File.WriteAllLines(file, new[] { "dmDwgId;dmHandle;name;qty;", dwg + ";99;washer;1;" });
        using (var form = Page(main, false, "tabText", file))
        {
            Check(form, "chbInsert", true);
            Assert.True(Run(form, "ImportCsv"));
        }
        Assert.Equal(new[] { "bolt <M8>=4", "nut M10=8", "washer=1" }, Names(dbUtil.DmGetData("parts", "", "dmHandle")));

        File.WriteAllLines(file, new[] { "dmDwgId;name;", dwg + ";x;" });
        using (var ui = new Ui())
        using (var form = Page(main, false, "tabText", file))
        {
            Assert.False(Run(form, "ImportCsv"));
            Assert.Contains(file, ui.Messages.Single());
        }
    }

    // Export ▸ XML through OK, then Import ▸ XML of the edited file.
    [Fact]
    public void AnXmlExportImportsBackWithTheEditedValue()
    {
        var main = Parts(out string dir, out int dwg);
        string file = Path.Combine(dir, "parts.xml");
        for (int i = 0; i < 2; i++) // a second export from the same window writes the table again
        {
            using (var ui = new Ui())
            using (var form = Page(main, true, "tabXml", file))
                Ok(form);
            Assert.Contains(">nut<", File.ReadAllText(file));
        }
        File.WriteAllText(file, File.ReadAllText(file).Replace(">nut<", ">nut M10<"));
        using (var form = Page(main, false, "tabXml", file))
            Assert.True(Run(form, "ImportXml"));
        Assert.Equal(new[] { "bolt <M8>=4", "nut M10=12.5" }, Names(dbUtil.DmGetData("parts", "", "dmHandle")));

        // The drawing register, a table the tree shows as the database holds it, exports all its rows.
        typeof(dmForm).GetField("m_dt", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, dbUtil.SqlGetDataFromTable(dbUtil.DmTableDwg));
        using (var ui = new Ui())
        using (var form = Page(main, true, "tabXml", file))
            Assert.True(Run(form, "ExportXml"), string.Join("; ", ui.Messages));
        Assert.Contains("plan.dwg", File.ReadAllText(file));
    }

    // The layout grid of the Excel template page: each cell names a table column, its grid
    // column the sheet column; each record takes as many sheet rows as the layout has, from the
    // start row on, in a copy of the template that keeps the template's other cells.
    static void Layout(ExportForm form, string name, string start, params string[][] rows)
    {
        ((ComboBox)form.Controls.Find("cbFormularName", true)[0]).Text = name;
        Type(form, "tbFormularStartRow", start);
        var grid = (DataGridView)form.Controls.Find("dgv", true)[0];
        grid.Rows.Clear();
        foreach (string[] row in rows)
        {
            int r = grid.Rows.Add();
            for (int i = 0; i < row.Length; i++) grid.Rows[r].Cells[i].Value = row[i];
        }
    }

    static object Cell(string file, string sheet, int row, object col)
    {
        var xl = new Microsoft.Office.Interop.Excel.Application();
        var book = xl.Workbooks.Open(file, 0, true, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
        object o = ((Microsoft.Office.Interop.Excel.Range)ExportForm.GetSheet(book, sheet).Cells[row, col]).Value2;
        xl.Quit();
        return o;
    }

    [Fact]
    public void TheTemplateExportFillsTheCellsItsLayoutNames()
    {
        var main = Parts(out string dir, out int dwg);
        string template = Path.Combine(dir, "card.xls"), file = Path.Combine(dir, "out.xls");
        var xl = new Microsoft.Office.Interop.Excel.Application();
        var book = xl.Workbooks.Add(null);
        var sheet = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets[1];
        sheet.Name = "card";
        sheet.Cells[1, 1] = "Parts card";
        book.SaveAs(template, -4143, null, null, null, null, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlExclusive, null, null, null, null, null);
        xl.Quit();

        using (var ui = new Ui())
        using (var form = Page(main, true, "tabFormular", file))
        {
            Type(form, "tbFormularTemplate", template);
            var cbSheet = (ComboBox)form.Controls.Find("cbFormularSheet", true)[0];
            cbSheet.Items.Add("card");
            cbSheet.SelectedItem = "card";
            Layout(form, "card", "3", new[] { "name", "qty" }, new[] { "", "dmHandle" });
            Ok(form);
        }
        Assert.Equal("Parts card", Cell(file, "card", 1, 1));
        Assert.Equal(new object[] { "bolt <M8>", 4.0, null, 42.0, "nut", 12.5, null, 43.0 },
            new[] { 3, 4, 5, 6 }.SelectMany(r => new[] { Cell(file, "card", r, "A"), Cell(file, "card", r, "B") }).ToArray());
        Assert.Equal(new List<string> { "card" }, dbUtil.DmGetFormNames());

        // Read back through a layout of two rows, each record from the two rows it was written to.
        string back = Path.Combine(dir, "back.xls");
        foreach (bool export in new[] { true, false })
            using (var form = Page(main, export, "tabFormular", back))
            {
                Layout(form, "card", "3", new[] { "name", "qty" }, new[] { "dmDwgId", "dmHandle" });
                foreach (DataTable t in export ? new DataTable[0] : new[] { Shown(main), dbUtil.CurrentDataSet.Tables["parts"] })
                    foreach (DataRow r in t.Rows) r["qty"] = 0;
                Assert.True(Run(form, export ? "ExportXls" : "ImportXls"));
            }
        Assert.Equal(new[] { "bolt <M8>=4", "nut=12.5" }, Names(dbUtil.CurrentDataSet.Tables["parts"]));
    }

    [Fact]
    public void TemplatesAreSavedRemovedAndCarriedThroughAnMcfFile()
    {
        var main = Parts(out string dir, out int dwg);
        string mcf = Path.Combine(dir, "card.mcf");
        using (var form = Page(main, true, "tabFormular", Path.Combine(dir, "out.xls")))
        {
            Layout(form, "card", "3", new[] { "name", "qty" });
            Handler(form, "butFormularSave_Click");
            Assert.Contains("A:name", dbUtil.DmGetForm("card").Rows.Cast<DataRow>().Select(r => r["dmValue"]));
            using (var ui = new Ui(FileDialog(mcf)))
            {
                Handler(form, "butFormularExport_Click");
                Assert.True(File.Exists(mcf), string.Join("; ", ui.Messages));
            }
            Assert.Contains("cell_B_1=qty", File.ReadAllLines(mcf));

            ((ComboBox)form.Controls.Find("cbFormularName", true)[0]).SelectedItem = "card";
            Handler(form, "butFormularRemove_Click");
            Assert.Empty(dbUtil.DmGetFormNames());
            Assert.Null(dbUtil.DmGetForm("card"));
        }
        using (var form = Page(main, true, "tabFormular", Path.Combine(dir, "out.xls")))
        {
            using (new Ui(FileDialog(mcf)))
                Handler(form, "butFormularImport_Click");
            Assert.Equal(new List<string> { "card" }, dbUtil.DmGetFormNames());
            Assert.Equal("3", form.Controls.Find("tbFormularStartRow", true)[0].Text);
            Assert.Equal("qty", ((DataGridView)form.Controls.Find("dgv", true)[0]).Rows[0].Cells["B"].Value);
        }
    }
}
