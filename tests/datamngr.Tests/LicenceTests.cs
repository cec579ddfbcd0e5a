using System.IO;
using lantara.datamngr;
using Xunit;

public class LicenceTests
{
    // The licence library here is the stand-in, whose file fails su's hash checks like any unknown
    // build: a floating licence passes no more than the node-locked one, and no lease is requested.
    [Fact]
    public void AFloatingLicenceRunsUnlicensedToo()
    {
        Option.IniFileName = Path.Combine(Path.GetTempPath(), "dm-" + Path.GetRandomFileName() + ".ini");
        gc.IsExited = false;
        Option.SetLast("TurboFloat", true);
        Assert.False(gc.LNDM());
        Assert.False(gc.IsExited);
    }
}
