using System.IO;
using lantara.datamngr;
using Xunit;

// The plug-in keeps its state in statics (Option, dbUtil, gc): tests run one at a time.

public class SettingsTests
{
    static string TempIni()
    {
        return Path.Combine(Path.GetTempPath(), "dm-" + Path.GetRandomFileName() + ".ini");
    }

    [Fact]
    public void OptionValuesSurviveANewReadOfTheIniFile()
    {
        string file = TempIni();
        Option.IniFileName = file;
        Option.SetLast("UserName", "anna");
        Option.Set("DB_CONNECT", "SqlMethod", "odbc");
        Option.Set("DB_CONNECT", "SqlMethod", "xml");   // overwritten, not repeated

        var again = new IniFile(file);
        Assert.Equal("anna", again.ReadEntry("laststatus", "USERNAME"));
        Assert.Equal("xml", again.ReadEntry("DB_CONNECT", "SqlMethod"));
        Assert.Equal("", again.ReadEntry("DB_CONNECT", "Missing"));
        Assert.Single(File.ReadAllLines(file), l => l.StartsWith("SqlMethod="));
    }

    [Fact]
    public void WriteItemsReplacesTheOldSectionItems()
    {
        var ini = new IniFile(TempIni());
        ini.WriteItems("Recent", "File", new[] { "a.xml", "b.xml", "c.xml" });
        ini.WriteEntry("Other", "Key", "kept");
        ini.WriteItems("Recent", "File", new[] { "", "d.xml" });

        Assert.Equal(new[] { "d.xml" }, ini.GetItems("Recent", "File"));
        Assert.Equal("kept", ini.ReadEntry("Other", "Key"));
    }

    [Fact]
    public void PathHelpersSplitOnBothSeparators()
    {
        Assert.Equal(@"C:\dwg\a", su.GetDirectoryName(@"C:\dwg\a\plan.dwg"));
        Assert.Equal("/home/u/dwg", su.GetDirectoryName("/home/u/dwg/plan.dwg"));
        Assert.Equal("plan.v2", su.GetFileNameWithoutExtension("/home/u/dwg/plan.v2.dwg"));
        Assert.Equal("plan", su.GetFileNameWithoutExtension(@"C:\dwg\plan.dwg"));
    }
}
