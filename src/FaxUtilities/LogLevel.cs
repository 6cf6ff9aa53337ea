namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// How much is logged, from the least to the most detailed. The menu and the server settings
    /// use ERROR, MODINFO, DETAILED and DEBUG; the log display uses Error, Concise, Debug and
    /// VerboseDebug for the same four levels.
    /// </summary>
    /// <remarks>
    /// Where two names share a value, ToString returns the one found by a binary search over the
    /// names sorted by value, which keeps declaration order among equal values; the order below
    /// makes that name ERROR, MODINFO, DETAILED and DEBUG, the names the settings file holds.
    /// </remarks>
    public enum LogLevel
    {
        Error = ERROR,
        /// <summary>Errors only.</summary>
        ERROR = 0,
        Concise = MODINFO,
        /// <summary>Key events.</summary>
        MODINFO = 1,
        Debug = DETAILED,
        /// <summary>Everything.</summary>
        DETAILED = 2,
        /// <summary>Debug.</summary>
        DEBUG = 3,
        VerboseDebug = DEBUG
    }
}
