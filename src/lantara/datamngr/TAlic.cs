// The licence library names its node-locked class TurboActivateNS.TurboActivate (su.cs); gc.cs and
// dmForm.5/6 call the same class as TurboActivate.
global using TurboActivate = TurboActivateNS.TurboActivate;

namespace lantara.datamngr.util
{
    /// <summary>
    /// The plug-in's node-locked licence check over TurboActivate. LNDMdays gives 6412 for an
    /// activation the licence server confirms, 641206 for an activation the server could not be
    /// asked about (no connection), and otherwise the trial days left (0 = DEMO).
    /// </summary>
    static class TAlic
    {
        public static string VersionGUID
        {
            get { return TurboActivate.VersionGUID; }
        }

        public static int LNDMdays(bool bFirstRun)
        {
            if (!TurboActivate.IsActivated()) return TurboActivate.TrialDaysRemaining();
            // The server is asked once, at the first start; later checks trust the activation.
            if (!bFirstRun) return 6412;
            try
            {
                if (TurboActivate.IsGenuine()) return 6412;
            }
            catch (InternetException)
            {
                return 641206;
            }
            return TurboActivate.TrialDaysRemaining();
        }

        public static void Deactivate(bool bEraseKey)
        {
            TurboActivate.Deactivate(bEraseKey);
        }

        public static bool ExtendTrial(string sKey)
        {
            return TurboActivate.ExtendTrial(sKey);
        }
    }
}
