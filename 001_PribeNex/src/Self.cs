using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Collections;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;

namespace PribeNex
{
    /// <summary>
    /// Eine statische Klasse, die verschiedene Informationen über die aktuelle Anwendung bereitstellt.
    /// </summary>
    public static class Self
    {
        /// <summary>
        /// Gibt den Namen der aktuellen Anwendungsdomäne zurück.
        /// </summary>
        public static string GetAppDomainName()
        {
            return AppDomain.CurrentDomain.FriendlyName;
        }

        /// <summary>
        /// Gibt den Namen der aktuellen Assembly zurück.
        /// </summary>
        public static string GetAssemblyName()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Name ?? "Unbekannte Assembly";
        }

        /// <summary>
        /// Gibt die Versionsnummer der aktuellen Assembly zurück.
        /// </summary>
        public static string GetAssemblyVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "Unbekannte Version";
        }

        /// <summary>
        /// Gibt den vollständigen Pfad der aktuellen Assembly zurück.
        /// </summary>
        public static string GetFullAssemblyPath()
        {
            return System.Reflection.Assembly.GetEntryAssembly()?.Location ?? Path.Combine(AppContext.BaseDirectory, Process.GetCurrentProcess().ProcessName + ".exe");
        }

        /// <summary>
        /// Gibt das Verzeichnis der aktuellen Assembly zurück.
        /// </summary>
        public static string GetAssemblyDirectoryName()
        {
            return AppContext.BaseDirectory;
        }

        /// <summary>
        /// Gibt den Dateinamen der aktuellen Assembly ohne Erweiterung zurück.
        /// </summary>
        public static string GetAssemblyFileNameWithoutExtension()
        {
            try
            {
                return Path.GetFileNameWithoutExtension(GetFullAssemblyPath());
            }
            catch
            {
                return "Unbekannte Anwendung";
            }
        }

        /// <summary>
        /// Gibt den Namen der aktuellen Klasse und Methode als Zeichenfolge zurück.
        /// </summary>
        public static string GetClassAndMethodName()
        {
            var stackTrace = new StackTrace();
            for (int i = 1; i < stackTrace.FrameCount; i++)
            {
                var method = stackTrace.GetFrame(i)?.GetMethod();
                if (method?.DeclaringType != typeof(Self))
                {
                    return method.DeclaringType?.FullName + "." + method.Name;
                }
            }
            return "Unbekannte Klasse und Methode";
        }

        /// <summary>
        /// Gibt den Namen des aktuellen Prozesses zurück.
        /// </summary>
        public static string GetCurrentProcessName()
        {
            return Process.GetCurrentProcess().ProcessName ;
        }

        /// <summary>
        /// Gibt die eindeutige Prozess-ID des aktuellen Prozesses zurück.
        /// </summary>
        public static int GetCurrentProcessId()
        {
            return Process.GetCurrentProcess().Id;
        }

        /// <summary>
        /// Gibt die Startzeit der Anwendung zurück.
        /// </summary>
        public static DateTime GetApplicationStartTime()
        {
            return Process.GetCurrentProcess().StartTime;
        }

        /// <summary>
        /// Gibt den Namen des aktuell ausgeführten Benutzers zurück.
        /// </summary>
        public static string GetExecutingUser()
        {
            return WindowsIdentity.GetCurrent()?.Name ?? "Unbekannter Benutzer";
        }

        /// <summary>
        /// Gibt die Betriebssysteminformationen zurück.
        /// </summary>
        public static string GetOperatingSystemInfo()
        {
            return Environment.OSVersion.ToString();
        }

        /// <summary>
        /// Prüft, ob die Anwendung im 64-Bit-Modus ausgeführt wird.
        /// </summary>
        public static bool Is64BitProcess()
        {
            return Environment.Is64BitProcess;
        }

        /// <summary>
        /// Gibt den Namen des lokalen Computers zurück.
        /// </summary>
        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Gibt das aktuelle Arbeitsverzeichnis zurück.
        /// </summary>
        public static string GetCurrentDirectory()
        {
            return Environment.CurrentDirectory;
        }

        /// <summary>
        /// Gibt die MAC-Adresse des Computers zurück.
        /// </summary>
        public static string GetMacAddress()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.OperationalStatus == OperationalStatus.Up &&
                                  nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(nic => nic.GetPhysicalAddress().ToString())
                    .FirstOrDefault() ?? "unknown";
            }
            catch { return "unknown"; }
        }

        /// <summary>
        /// Gibt die Umgebungsvariablen zurück.
        /// </summary>
        public static IDictionary GetEnvironmentVariables()
        {
            return Environment.GetEnvironmentVariables();
        }

        /// <summary>
        /// Prüft, ob die Anwendung im Debug-Modus ausgeführt wird.
        /// </summary>
        public static bool IsDebugMode()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }

        /// <summary>
        /// Gibt die Befehlszeilenargumente des aktuellen Prozesses zurück.
        /// </summary>
        public static string[] GetCommandLineArguments()
        {
            return Environment.GetCommandLineArgs();
        }

        /// <summary>
        /// Gibt die aktuelle Kultur (Cultur) der Anwendung zurück.
        /// </summary>
        public static string GetCurrentCulture()
        {
            return System.Globalization.CultureInfo.CurrentCulture.Name;
        }

        /// <summary>
        /// Loggt detaillierte Informationen über einen in einem Protokoll aufgetretenen Fehler.
        /// </summary>
        public static void LogErrorInformation(FileLog logger ,Exception ex)
        {
            logger.WriteEntry("Fehler aufgetreten: " + ex.Message, FileLog.EntryType.Error);
            logger.WriteEntry("StackTrace: " + ex.StackTrace, FileLog.EntryType.Debug);
            if (ex.InnerException != null)
            {
                logger.WriteEntry("Innere Ausnahme: " + ex.InnerException.Message, FileLog.EntryType.Debug);
            }
            logger.WriteEntry("Verzeichnis der Assembly: " + GetAssemblyDirectoryName(), FileLog.EntryType.Information);
            logger.WriteEntry("Dateiname der Assembly ohne Erweiterung: " + GetAssemblyFileNameWithoutExtension(), FileLog.EntryType.Information);
            logger.WriteEntry("Name des aktuellen Prozesses: " + GetCurrentProcessName(), FileLog.EntryType.Information);
        }

        /// <summary>
        /// Bestimmt die öffentliche IP-Adresse (asynchron) – z. B. für Logging.
        /// </summary>
        public static async Task<string> GetPublicIpAsync()
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    return await client.GetStringAsync("https://api.ipify.org");
                }
            }
            catch
            {
                return "unbekannt";
            }
        }

        /// <summary>
        /// Bestimmt die öffentliche IP-Adresse synchron.
        /// </summary>
        public static string GetPublicIp()
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers.Add("User-Agent", "SelfTool");
                    return client.DownloadString("https://api.ipify.org");
                }
            }
            catch
            {
                return "unbekannt";
            }
        }
        
        /// <summary>
        /// Protokolliert die ausgewählten Informationen über die Anwendung.
        /// </summary>
        /// <param name="logger">FileLog-Logger für die Protokollierung.</param>
        /// <param name="logAssemblyDirectory">Gibt an, ob das Verzeichnis der Assembly protokolliert wird.</param>
        /// <param name="logAssemblyFileNameWithoutExtension">Gibt an, ob der Dateiname der Assembly ohne Erweiterung protokolliert wird.</param>
        /// <param name="logAssemblyVersion">Gibt an, ob die Versionsnummer der Assembly protokolliert wird.</param>
        /// <param name="logClassAndMethodName">Gibt an, ob die aufrufende Klasse und Methode protokolliert werden.</param>
        /// <param name="logAssemblyName">Gibt an, ob der Name der Assembly protokolliert wird.</param>
        /// <param name="logFullAssemblyPath">Gibt an, ob der vollständige Pfad der Assembly protokolliert wird.</param>
        /// <param name="logCurrentProcessId">Gibt an, ob die Prozess-ID des aktuellen Prozesses protokolliert wird.</param>
        /// <param name="logCurrentProcessName">Gibt an, ob der Name des aktuellen Prozesses protokolliert wird.</param>
        /// <param name="logApplicationStartTime">Gibt an, ob die Startzeit der Anwendung protokolliert wird.</param>
        /// <param name="logExecutingUser">Gibt an, ob der Name des ausführenden Benutzers protokolliert wird.</param>
        /// <param name="logOperatingSystemInfo">Gibt an, ob die Betriebssysteminformationen protokolliert werden.</param>
        /// <param name="logIs64BitProcess">Gibt an, ob protokolliert wird, ob die Anwendung im 64-Bit-Modus ausgeführt wird.</param>
        /// <param name="logMachineName">Gibt an, ob der Name des lokalen Computers protokolliert wird.</param>
        /// <param name="logCurrentDirectory">Gibt an, ob das aktuelle Arbeitsverzeichnis protokolliert wird.</param>
        /// <param name="logIsDebugMode">Gibt an, ob protokolliert wird, ob die Anwendung im Debug-Modus ausgeführt wird.</param>
        /// <param name="logAppDomainName">Gibt an, ob der Name der Anwendungsdomäne protokolliert wird.</param>
        /// <param name="logCurrentCulture">Gibt an, ob die Kultur der Anwendung protokolliert wird.</param>
        /// <param name="logCommandLineArguments">Gibt an, ob die Befehlszeilenargumente des aktuellen Prozesses protokolliert werden.</param>
        public static void LogSelectedSelfInformation(FileLog logger, bool logAssemblyDirectory = true, bool logAssemblyFileNameWithoutExtension = true,
            bool logAssemblyVersion = true, bool logClassAndMethodName = true, bool logAssemblyName = true,
            bool logFullAssemblyPath = true, bool logCurrentProcessId = true, bool logCurrentProcessName = true,
            bool logApplicationStartTime = true, bool logExecutingUser = true, bool logOperatingSystemInfo = true,
            bool logIs64BitProcess = true, bool logMachineName = true, bool logCurrentDirectory = true,
            bool logIsDebugMode = true, bool logAppDomainName = true, bool logCurrentCulture = true,
            bool logCommandLineArguments = true)
        {
            if (logAssemblyDirectory)
            {
                logger.WriteEntry("Verzeichnis der Assembly: " + GetAssemblyDirectoryName(), FileLog.EntryType.Information);
            }
            if (logAssemblyFileNameWithoutExtension)
            {
                logger.WriteEntry("Dateiname der Assembly ohne Erweiterung: " + GetAssemblyFileNameWithoutExtension(), FileLog.EntryType.Information);
            }
            if (logAssemblyVersion)
            {
                logger.WriteEntry("Versionsnummer der Assembly: " + GetAssemblyVersion(), FileLog.EntryType.Information);
            }
            if (logClassAndMethodName)
            {
                logger.WriteEntry("Klasse und Methode: " + GetClassAndMethodName(), FileLog.EntryType.Information);
            }
            if (logAssemblyName)
            {
                logger.WriteEntry("Name der Assembly: " + GetAssemblyName(), FileLog.EntryType.Information);
            }
            if (logFullAssemblyPath)
            {
                logger.WriteEntry("Vollständiger Pfad der Assembly: " + GetFullAssemblyPath(), FileLog.EntryType.Information);
            }
            if (logCurrentProcessId)
            {
                logger.WriteEntry($"Prozess-ID: {GetCurrentProcessId()}", FileLog.EntryType.Information);
            }
            if (logCurrentProcessName)
            {
                logger.WriteEntry("Name des aktuellen Prozesses: " + GetCurrentProcessName(), FileLog.EntryType.Information);
            }
            if (logApplicationStartTime)
            {
                logger.WriteEntry($"Startzeit der Anwendung: {GetApplicationStartTime()}", FileLog.EntryType.Information);
            }
            if (logExecutingUser)
            {
                logger.WriteEntry("Ausführender Benutzer: " + GetExecutingUser(), FileLog.EntryType.Information);
            }
            if (logOperatingSystemInfo)
            {
                logger.WriteEntry("Betriebssysteminformationen: " + GetOperatingSystemInfo(), FileLog.EntryType.Information);
            }
            if (logIs64BitProcess)
            {
                logger.WriteEntry($"Ist 64-Bit-Prozess: {Is64BitProcess()}", FileLog.EntryType.Information);
            }
            if (logMachineName)
            {
                logger.WriteEntry("Computername: " + GetMachineName(), FileLog.EntryType.Information);
            }
            if (logCurrentDirectory)
            {
                logger.WriteEntry("Aktuelles Arbeitsverzeichnis: " + GetCurrentDirectory(), FileLog.EntryType.Information);
            }
            if (logIsDebugMode)
            {
                logger.WriteEntry($"Läuft im Debug-Modus: {IsDebugMode()}", FileLog.EntryType.Information);
            }
            if (logAppDomainName)
            {
                logger.WriteEntry("Name der Anwendungsdomäne: " + GetAppDomainName(), FileLog.EntryType.Information);
            }
            if (logCurrentCulture)
            {
                logger.WriteEntry("Aktuelle Kultur: " + GetCurrentCulture(), FileLog.EntryType.Information);
            }
            if (logCommandLineArguments)
            {
                logger.WriteEntry("Befehlszeilenargumente: " + string.Join(" ", GetCommandLineArguments()), FileLog.EntryType.Information);
            }
        }
    }
}
