namespace lantara.datamngr
{
    /// <summary>
    /// Application-family codes; gc.IsValidApp accepts only the data manager's.
    /// </summary>
    static class Familit
    {
        public const int DATAMAN = 6412;
    }
}
