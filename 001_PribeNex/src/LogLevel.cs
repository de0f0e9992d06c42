using System.Runtime.Remoting;
using System.Security.Permissions;

namespace PribeNex
{
    /// <summary>
    /// Protokollierungsstufen für FileLog
    /// </summary>
    public enum LogLevel
    {
        /// <summary>Alle Einträge</summary>
        Debug = 0,

        /// <summary>Info, Warning, Error, Failure Auditing</summary>
        Info = 1,

        /// <summary>Warning, Error, Failure Auditing</summary>
        Warning = 2,

        /// <summary>Error, Failure Auditing</summary>
        Error = 3,

        /// <summary>Deaktiviert</summary>
        None = 4
    }
}
