using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using lantara.datamngr;
using Xunit;

// The texts and layouts the program reads from its embedded resources.

public class ResourceTests
{
    // Every key the code passes to gc.S / gc.GetString as a literal has a text in
    // Properties/Resources.resx (gc reads them with IgnoreCase); a missing one shows as the key.
    [Fact]
    public void EveryStringTheCodeAsksForHasAText()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "datamngr.csproj")))
            dir = Path.GetDirectoryName(dir);
        var rm = new ResourceManager("lantara.datamngr.Properties.Resources", typeof(gc).Assembly) { IgnoreCase = true };
        var missing = Directory.GetFiles(Path.Combine(dir, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), "gc\\.(?:S|GetString)\\(\\s*\"([^\"]+)\"\\s*\\)").Cast<Match>())
            .Select(m => m.Groups[1].Value).Distinct()
            .Where(key => rm.GetString(key, CultureInfo.InvariantCulture) == null).ToList();
        Assert.Empty(missing);
    }
}
