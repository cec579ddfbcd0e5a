/*
 * Declares two plain enumerations and one event-handler delegate; nothing here holds state or
 * logic.
 */
namespace lantara.datamngr
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Genuine is zero, so it is the default value of this enum.
    /// </summary>
    public enum IsGenuineResult
    {
        Genuine,
        GenuineFeaturesChanged,
        NotGenuine,
        NotGenuineInVM,
        InternetError
    }

    public enum LoginType
    {
        Login,
        Logout,
        ChangeUserName,
        ChangePassword
    }

    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
