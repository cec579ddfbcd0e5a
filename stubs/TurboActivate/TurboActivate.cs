// Stand-in for the licence library's node-locked class: nothing is activated here, so every check refuses.
namespace TurboActivateNS
{
    using System;
    using System.IO;

    /// <summary>
    /// The plug-in names this class TurboActivateNS.TurboActivate (su.cs) and, through the alias in
    /// TAlic.cs, TurboActivate. No product is registered with the stand-in and no key is stored, so
    /// it never reports an activation, a genuine licence or trial days.
    /// </summary>
    public static class TurboActivate
    {
        /// <summary>
        /// The product version the licence server knows; the stand-in has none.
        /// </summary>
        public static string VersionGUID
        {
            get { return ""; }
        }

        /// <summary>
        /// Loads the product details file; the stand-in only checks that it is there.
        /// </summary>
        public static void PDetsFromPath(string sFile)
        {
            if (!File.Exists(sFile))
                throw new FileNotFoundException("Product details file not found.", sFile);
        }

        public static bool IsActivated()
        {
            return false;
        }

        /// <summary>
        /// Asks the licence server whether the activation stands; without an activation it cannot.
        /// </summary>
        public static bool IsGenuine()
        {
            return false;
        }

        public static int TrialDaysRemaining()
        {
            return 0;
        }

        /// <summary>
        /// The product key of the activation, "" when none is stored.
        /// </summary>
        public static string GetPKey()
        {
            return "";
        }

        public static void Deactivate(bool bEraseKey)
        {
            throw new InvalidOperationException("The product is not activated.");
        }

        public static bool ExtendTrial(string sKey)
        {
            throw new InvalidOperationException("The trial extension key was refused: this licence library stand-in extends no trial.");
        }
    }
}
