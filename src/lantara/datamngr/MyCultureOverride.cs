/*
 * Temporarily switches the current thread's culture and UI culture to one shared override for the
 * span of a using block: the constructor applies it, and Dispose restores the cultures recorded
 * when CultureOverride was first assigned.
 */
using System;
using System.Globalization;
using System.Threading;
namespace lantara.datamngr
{
    class MyCultureOverride : IDisposable
    {
        static CultureInfo prevCulture;
        static CultureInfo prevUICulture;
        static CultureInfo m_cultureOverride;
        public static CultureInfo CultureOverride
        {
            get { return m_cultureOverride; }
            set
            {
                // Only the first assignment records the thread's cultures; later assignments
                // change the override but keep that restore target.
                if (prevCulture == null)
                {
                    prevCulture = Thread.CurrentThread.CurrentCulture;
                    prevUICulture = Thread.CurrentThread.CurrentUICulture;
                }

                m_cultureOverride = value;
            }
        }
        public MyCultureOverride()
        {
            if (CultureOverride != null)
            {
                Thread.CurrentThread.CurrentCulture = CultureOverride;
                Thread.CurrentThread.CurrentUICulture = CultureOverride;
            }
        }

        public void Dispose()
        {
            if (prevCulture != null && prevUICulture != null)
            {
                Thread.CurrentThread.CurrentCulture = prevCulture;
                Thread.CurrentThread.CurrentUICulture = prevUICulture;
            }
        }
    }
}
