using System;
using System.Reflection;

namespace GalraNo.Faxing.FaxUtilities
{
    /// <summary>
    /// Writes *LOG* and *ERR* lines to the log file.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// A *LOG* line, written at every level.
        /// </summary>
        public static void Log(MethodBase method, string message)
        {
            LogFile.Instance().Write(LogLevel.ERROR, "*LOG*", method, message);
        }

        /// <summary>
        /// An *ERR* line, written at every level.
        /// </summary>
        public static void Error(MethodBase method, string message)
        {
            LogFile.Instance().Write(LogLevel.ERROR, "*ERR*", method, message);
        }
    }

    /// <summary>
    /// Writes *DBG* lines to the log file.
    /// </summary>
    public static class NgDiags
    {
        /// <summary>
        /// A *DBG* line, written only at the DEBUG level.
        /// </summary>
        public static void Debug(MethodBase method, string message)
        {
            LogFile.Instance().Write(LogLevel.DEBUG, "*DBG*", method, message);
        }
    }

    /// <summary>
    /// Logs exceptions.
    /// </summary>
    public static class FaxErrors
    {
        /// <summary>
        /// An *ERR* line with the exception's type and message.
        /// </summary>
        public static void PublishException(Exception ex, MethodBase method)
        {
            LogFile.Instance().Write(LogLevel.ERROR, "*ERR*", method, ex.GetType().Name + ": " + ex.Message);
        }
    }
}
