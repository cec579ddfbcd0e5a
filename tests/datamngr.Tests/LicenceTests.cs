using System.IO;
using lantara.datamngr;
using Xunit;

public class LicenceTests
{
    // The licence library here is the stand-in, whose file fails su's hash checks like any unknown
    // build: neither the node-locked nor the floating licence passes, and the DEMO limits apply.
    [Fact]
    public void ThePlugInRunsUnlicensedInDemo()
    {
        Option.IniFileName = Path.Combine(Path.GetTempPath(), "dm-" + Path.GetRandomFileName() + ".ini");
        gc.IsExited = false;
        foreach (bool bTurboFloat in new[] { false, true })
        {
            Option.SetLast("TurboFloat", bTurboFloat);
            Assert.False(gc.LNDM());
            Assert.False(gc.JeLNDM);
            Assert.Equal(0, gc.TrialDaysRemaining);
        }
        Assert.False(gc.IsExited);
        Assert.Equal(50, dm.UNLEGAL_MAX_ROWS);
        Assert.Equal(20, dm.UNLEGAL_MAX_BLOCKS);
        Assert.Equal(20, dm.UNLEGAL_MAX_COLUMNS);
    }
}
