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

// Export ▸ Excel and Import ▸ Excel (jobs E6, E7) through ExportForm, with the window's table in
// an XML database; the spreadsheet program is the stand-in in stubs/Office.
public class ExportImportTests
{
    // The dialog on its Excel page, for the given file, run as OK runs it.
    static bool RunExcel(dmForm main, bool bExport, string file)
    {
        using (var form = new ExportForm(main, bExport))
        {
            var cbType = (ComboBox)form.Controls.Find("cbType", true)[0];
            cbType.SelectedItem = cbType.Items.Cast<ComboItem>().First(i => ((TabPage)i.Value).Name == "tabExcel");
            form.Controls.Find("tbFile", true)[0].Text = file;
            form.Controls.Find("cbExcelSheet", true)[0].Text = "parts";
            var run = typeof(ExportForm).GetMethod(bExport ? "ExportXls" : "ImportXls", BindingFlags.NonPublic | BindingFlags.Instance);
            return (bool)run.Invoke(form, null);
        }
    }

    static string[] Names(DataTable t)
    {
        return t.Rows.Cast<DataRow>().Select(r => r["name"] + "=" + r["qty"]).ToArray();
    }

    [Fact]
    public void AnExcelExportOfATableImportsBackIntoTheTableAndTheDatabase()
    {
        string dir = FreshXmlDatabase();
        Assert.True(dbUtil.CreateTable("parts", new List<CDmColumn> {
            new CDmColumn("dmId", "INTEGER"), new CDmColumn("dmDwgId", "INTEGER"), new CDmColumn("dmHandle", "LONG"),
            new CDmColumn("name", "TEXT"), new CDmColumn("qty", "DOUBLE") }));
        int dwg = dbUtil.DmGetDwgId(@"C:\dwg\plan.dwg");
        DataTable stored = dbUtil.CurrentDataSet.Tables["parts"];
        stored.Rows.Add(null, dwg, 42, "bolt <M8>", 4);
        stored.Rows.Add(null, dwg, 43, "nut", 12.5);

        gc.FamilitApp = Familit.DATAMAN;
        var main = new dmForm();
        DataTable shown = dbUtil.DmGetData("parts", "", "");
        typeof(dmForm).GetField("m_dt", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, shown);

        string file = Path.Combine(dir, "parts.xls");
        Assert.True(RunExcel(main, true, file));

        // Both the window's rows and the stored ones change before the file is read back.
        foreach (DataTable t in new[] { shown, stored })
            foreach (DataRow r in t.Rows) { r["name"] = "x"; r["qty"] = 0; }
        Assert.True(RunExcel(main, false, file));

        var expected = new[] { "bolt <M8>=4", "nut=12.5" };
        Assert.Equal(expected, Names(shown));
        Assert.Equal(expected, Names(dbUtil.CurrentDataSet.Tables["parts"]));
    }
}
