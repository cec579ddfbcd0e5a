using System.Collections.Generic;
using System.IO;
using System.Linq;
using lantara.datamngr;
using Xunit;

// The plug-in keeps its state in statics (Option, dbUtil, gc): tests run one at a time.

public class SettingsTests
{
    static string TempIni()
    {
        // A random name keeps each test's file apart.
        return Path.Combine(Path.GetTempPath(), "dm-" + Path.GetRandomFileName() + ".ini");
    }

    [Fact]
    public void WriteItemsReplacesTheOldSectionItems()
    {
        var ini = new IniFile(TempIni());
        ini.WriteItems("Recent", "File", new[] { "a.xml", "b.xml", "c.xml" });
        ini.WriteEntry("Other", "Key", "kept");
        // The new list replaces a, b and c; its empty item is dropped, and the other section is
        // left alone.
        ini.WriteItems("Recent", "File", new[] { "", "d.xml" });

        Assert.Equal(new[] { "d.xml" }, ini.GetItems("Recent", "File"));
        Assert.Equal("kept", ini.ReadEntry("Other", "Key"));
    }

    [Fact]
    public void PathHelpersSplitOnBothSeparators()
    {
        // The backslash splits as well as the slash.
        Assert.Equal(@"C:\dwg\a", su.GetDirectoryName(@"C:\dwg\a\plan.dwg"));
        // Only the last extension is removed.
        Assert.Equal("plan.v2", su.GetFileNameWithoutExtension("/home/u/dwg/plan.v2.dwg"));
    }

    // The generator's file mask: several names before the extension, the same in subfolders.
    [Fact]
    public void AMaskOfSeveralNamesHoldsInSubfoldersToo()
    {
        string dir = Path.Combine(Path.GetTempPath(), "dm-" + Path.GetRandomFileName());
        foreach (string file in new[] { "a1.dwg", "b1.dwg", "sub/a2.dwg", "sub/b2.dwg", "sub/c2.dwg" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
            File.WriteAllText(Path.Combine(dir, file), "");
        }
        var files = new List<string>();
        // The one extension applies to both names, and true also scans the subfolder; the b files
        // match neither name.
        su.ScanFiles(dir, "a*;c*.dwg", true, ref files);
        Assert.Equal(new[] { "a1", "a2", "c2" }, files.Select(Path.GetFileNameWithoutExtension).OrderBy(n => n));
    }
}
