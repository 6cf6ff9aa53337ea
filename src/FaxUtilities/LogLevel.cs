namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// How much is logged, from the least to the most detailed, under the names the settings file
    /// holds.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>Errors only.</summary>
        ERROR = 0,
        /// <summary>Key events.</summary>
        MODINFO = 1,
        /// <summary>Everything.</summary>
        DETAILED = 2,
        /// <summary>Debug.</summary>
        DEBUG = 3
    }
}
