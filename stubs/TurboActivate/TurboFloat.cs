// Stand-in for the licence library's floating-licence class: it reaches no licence server and grants no lease.
namespace lantara.datamngr
{
    using System;
    using System.IO;

    public delegate void LeaseCallbackHandler(object sender, StatusArgs e);

    /// <summary>
    /// These bits combine, so 3 means both system and user.
    /// </summary>
    [Flags]
    public enum TF_Flags : uint
    {
        TF_SYSTEM = 1,
        TF_USER = 2
    }

    /// <summary>
    /// These are plain codes and not flags. Zero means expired, so an uninitialised value reads as
    /// expired.
    /// </summary>
    public enum TF_LeaseStatus : uint
    {
        TF_CB_EXPIRED = 0,
        TF_CB_EXPIRED_INET = 1,
        TF_CB_FEATURES_CHANGED = 2
    }

    public class StatusArgs : EventArgs
    {
        public StatusArgs(TF_LeaseStatus status)
        {
            Status = status;
        }

        public TF_LeaseStatus Status { get; private set; }
    }

    /// <summary>
    /// A lease is asked of the saved server. The stand-in holds the server address for the process
    /// but connects to nothing, so a request always fails and no lease is ever held; LeaseChange
    /// therefore never fires.
    /// </summary>
    public class TurboFloat
    {
        static string m_sHost = "";
        static short m_iPort;

#pragma warning disable 67 // no lease, so no lease change
        public event LeaseCallbackHandler LeaseChange;
#pragma warning restore 67

        public TurboFloat(string sVersionGUID, LeaseCallbackHandler leaseChange)
        {
            if (leaseChange != null) LeaseChange += leaseChange;
        }

        public static void PDetsFromPath(string sFile)
        {
            if (!File.Exists(sFile))
                throw new FileNotFoundException("Product details file not found.", sFile);
        }

        public void SaveServer(string sHost, short iPort, TF_Flags flags)
        {
            if (string.IsNullOrEmpty(sHost)) throw new ArgumentException("No server host.", "sHost");
            m_sHost = sHost;
            m_iPort = iPort;
        }

        public void GetServer(out string sHost, out short iPort)
        {
            sHost = m_sHost;
            iPort = m_iPort;
        }

        public void RequestLease()
        {
            if (m_sHost == "")
                throw new ServerException("No floating licence server is set.");
            throw new InternetException("The floating licence server " + m_sHost + ":" + m_iPort + " cannot be reached: this licence library stand-in connects to no server.");
        }

        public bool HasLease()
        {
            return false;
        }

        /// <summary>
        /// No lease is held, so there is nothing to give back.
        /// </summary>
        public void DropLease()
        {
        }

        public static void Cleanup()
        {
        }
    }

    public class NoFreeLeasesException : Exception
    {
        public NoFreeLeasesException(string message) : base(message) { }
    }

    public class ServerException : Exception
    {
        public ServerException(string message) : base(message) { }
    }

    public class WrongServerProductException : Exception
    {
        public WrongServerProductException(string message) : base(message) { }
    }

    public class InternetException : Exception
    {
        public InternetException(string message) : base(message) { }
    }
}
