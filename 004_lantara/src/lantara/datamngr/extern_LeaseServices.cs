namespace lantara.datamngr
{
    using System;
    using System.Windows.Forms;

    public enum IsGenuineResult
    {
        Genuine,
        GenuineFeaturesChanged,
        NotGenuine,
        NotGenuineInVM,
        InternetError
    }

    public delegate void LeaseCallbackHandler(object sender, StatusArgs e);

    public enum LoginType
    {
        Login,
        Logout,
        ChangeUserName,
        ChangePassword
    }

    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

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
}
