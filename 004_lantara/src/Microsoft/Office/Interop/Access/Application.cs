namespace Microsoft.Office.Interop.Access
{
    /// <summary>
    /// The Access application object as dbAccess and su hold it: the members they call are those
    /// of _Application. It is reached only through COM activation, which Mono does not provide.
    /// </summary>
    public interface Application : _Application
    {
    }
}
