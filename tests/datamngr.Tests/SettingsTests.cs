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
        Assert.Equal("plan.v2", su.GetFileNameWithoutExtension("/home/u/dwg/plan.v2.dwg"));
    }
}
