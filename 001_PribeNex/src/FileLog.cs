/*
 * Appends formatted, level-filtered entries to a text log file and rotates the file by size.
 * WriteEntry builds each entry in steps: level filter, optional truncation, header with timestamp
 * and level, indentation of continuation lines, an optional time-group banner, size-based rotation
 * into timestamped backup copies, pruning of old backups, and finally a retried append. The
 * nowGroup field carries the last banner value between calls, so banners are tracked per instance
 * rather than per file. SetFileLocation creates the directory and file before any write, and both
 * constructors call it.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace PribeNex
{
    public class FileLog
    {
        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string FileLocation { get; private set; }

        public int MaxFileSize { get; set; }

        public int MaxFileNumber { get; set; }

        public int MaxMessageLength { get; set; }

        [Obsolete]
        public bool Debug { get; set; }

        /// <summary>
        /// Lower EntryType values are more severe, and an entry is written only when its type is at
        /// most this level. The default Trace writes everything, while Error writes only Fatal and
        /// Error.
        /// </summary>
        public EntryType LogLevel { get; set; } = EntryType.Trace;

        public enum EntryType
        {
            Fatal = 0,
            Error = 1,
            Warning = 2,
            Information = 3,
            Debug = 4,
            Trace = 5
        }

        /// <summary>
        /// -1 means indent continuation lines by the header length, 0 turns indentation off, and a
        /// positive value is the number of spaces.
        /// </summary>
        public int LeftIndent { get; set; } = -1;

        /// <summary>
        /// When empty, no time-group banners are written; with yyyy-MM-dd, a banner line opens the
        /// first entry of each day.
        /// </summary>
        public string NowGroupFormat { get; set; } = string.Empty;

        public string NowEntryFormat { get; set; } = "yyyy-MM-dd HH:mm:ss.fff";

        private string nowGroup = string.Empty;

        public FileLog(string filePath, string fileName)
        {

            try
            {
                SetFileLocation(filePath, fileName);
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public FileLog(string filePath, string fileName, int maxFileSize, int maxFileNumber)
        {
            try
            {
                SetFileLocation(filePath, fileName);
                MaxFileSize = maxFileSize;
                MaxFileNumber = maxFileNumber;
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public void SetFileLocation(string filePath, string fileName)
        {
            FilePath = filePath;
            FileName = fileName;
            FileLocation = Path.Combine(FilePath, FileName);

            //Verzeichnis und Datei bei Bedarf anlegen.
            try
            {
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                if (!File.Exists(FileLocation))
                {
                    // Dispose releases the handle that File.Create returns, so later appends and
                    // the rotation copy can open the file.
                    File.Create(FileLocation).Dispose();
                }
            }
            catch (Exception e)
            {

                throw e;
            }
        }

        public void WriteEntry(string message, EntryType type)
        {
            //nachricht nur schreiben wenn type nicht über LogLevel liegt
            if ((type > this.LogLevel))
            {
                return;
            }

            DateTime now = DateTime.Now;

            string eType;
            string entryHeader;
            int indentAfterHeader;
            bool headerWritten = false;

            //Nachricht auf die maximale Länge begrenzen
            if (MaxMessageLength > 0 && message.Length > MaxMessageLength)
            {
                // Example: with MaxMessageLength 100, a 250-character message keeps its first 100
                // characters and gets a note that 150 were not displayed.
                int messageLength = message.Length;
                message = message.Substring(0, MaxMessageLength);
                message += $"\n... [{messageLength - MaxMessageLength} characters not displayed]";
            }

            //Nachrichtenkopf erstellen
            switch (type)
            {
                case EntryType.Fatal:
                    eType = "FATAL";
                    break;
                case EntryType.Error:
                    eType = "ERROR";
                    break;
                case EntryType.Warning:
                    eType = "WARN";
                    break;
                case EntryType.Information:
                    eType = "INFO";
                    break;
                case EntryType.Debug:
                    eType = "DEBUG";
                    break;
                case EntryType.Trace:
                    eType = "TRACE";
                    break;
                default:
                    eType = "?";
                    break;
            }
            // {eType,-5} left-aligns the level in five columns so messages line up. With the
            // default entry format, the header is 23 + 3 + 5 + 3 = 34 characters.
            entryHeader = $"{now.ToString(NowEntryFormat)} | {eType,-5} | ";

            //Nachricht für mehrzeilige Texte einrücken.
            indentAfterHeader = LeftIndent;
            // Example: with LeftIndent -1 and the default format, each \n in the message is
            // followed by 34 spaces, which places continuation text under the first message
            // character.
            if (indentAfterHeader == -1) indentAfterHeader = entryHeader.Length;
            if (indentAfterHeader > 0)
                message = message.Replace("\n", "\n" + string.Empty.PadLeft(indentAfterHeader, ' '));

            //Kopf in die Nachricht schreiben
            message = entryHeader + message;

            //Prüfen, ob eine neue Zeitgruppe beginnt und in diesem Fall einen Gruppenkopf erstellen.
            if (!string.IsNullOrEmpty(NowGroupFormat))
            {
                // nowGroup starts empty, so when a group format is set, the first entry an
                // instance writes always gets a banner.
                if (now.ToString(NowGroupFormat) != nowGroup)
                {
                    message = "\n*** " + now.ToString(NowGroupFormat) + " ***\n\n" + message;
                    headerWritten = true;
                    nowGroup = now.ToString(NowGroupFormat);
                }
            }

            //Prüfen, ob die Logdatei überläuft. Wenn überläuft, dann Sicherung erstellen und die Datei leeren.
            if ((MaxFileSize > 0) && (File.Exists(FileLocation)))
            {
                FileInfo fileInfo = new FileInfo(FileLocation);
                double nowFileSize = fileInfo.Length;
                // Estimates two bytes per character, and MaxFileSize is in KiB. With MaxFileSize
                // 1024, a 1,048,000-byte file plus a 400-character entry (800 bytes) exceeds
                // 1,048,576 bytes and triggers rotation.
                double nowMessageSize = message.Length * 2;

                if (nowFileSize + nowMessageSize > MaxFileSize * 1024)
                {
                    // Backup names are the base name plus -yyyyMMdd-HHmmss-fff and the original
                    // extension. This matches the wildcard used for pruning below and makes the
                    // names sort in time order.
                    string backupFile = Path.Combine(FilePath, string.Format("{0}-{1:yyyyMMdd-HHmmss-fff}{2}",
                        Path.GetFileNameWithoutExtension(FileName), DateTime.Now, Path.GetExtension(FileName)));
                    try
                    {
                        File.Copy(FileLocation, backupFile);
                        // Re-creating the file empties it, so the current entry becomes the first
                        // line of the fresh log.
                        File.Create(FileLocation).Dispose();

                    }
                    catch (Exception e)
                    {

                        throw e;
                    }
                    if (!string.IsNullOrEmpty(NowGroupFormat))
                    {
                        // The fresh file should start with a banner. If this call already added
                        // one it is kept; otherwise one is added here without the leading blank
                        // line.
                        if (!headerWritten)
                        {
                            message = "*** " + now.ToString(NowGroupFormat) + " ***\n\n" + message;
                            nowGroup = now.ToString(NowGroupFormat);
                        }
                    }
                }
            }

            //Prüfen ob die maximale Anzahl Sicherungen überschritten ist, und in diesem Fall älteste löschen.
            if (MaxFileNumber > 0)
            {
                string[] backupFiles = Directory.GetFiles(FilePath, Path.GetFileNameWithoutExtension(FileName) +
                       "-????????-??????-???" + Path.GetExtension(FileName));
                // GetUpperBound returns count - 1, so pruning starts only when there are more than
                // MaxFileNumber backups. With MaxFileNumber 3 and 5 backups, the loop deletes the
                // 2 oldest names and leaves 3.
                if (backupFiles.GetUpperBound(0) >= MaxFileNumber)
                {
                    Array.Sort(backupFiles);
                    for (int i = 0; i < backupFiles.GetUpperBound(0) - MaxFileNumber + 1; i++)
                    {
                        File.Delete(backupFiles[i]);
                    }
                }
            }

            //Nachricht in die Datei schreiben. 30x wiederholen wenn Datei gesperrt.
            bool retry = true;
            // Makes up to 30 attempts 100 ms apart, about 3 seconds in total, while the file is
            // locked. If every attempt fails, the entry is dropped without an error.
            for (int i = 0; (i < 30) & retry; i++)
            {
                try
                {
                    using (StreamWriter sw = File.AppendText(FileLocation))
                    {
                        sw.WriteLine(message);
                    }
                    retry = false;
                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        public void WriteEntry(string message)
        {
            WriteEntry(message, EntryType.Debug);
        }
     
        /// <summary>
        /// Schreibt ein Objekt als JSON-Darstellung in die Log-Datei.
        /// </summary>
        /// <param name="value">Objekt, das serialisiert werden soll.</param>
        public void WriteObjectAsJson(object value)
        {
            // Skips the serialization work when Debug entries would be filtered out anyway.
            if (this.LogLevel >= EntryType.Debug)
            {

                try
                {
                    // JSON-Serialisierung mit Newtonsoft.Json
                    var json = JsonConvert.SerializeObject(value, Formatting.Indented, new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore // Ignoriert zyklische Referenzen
                    });

                    WriteEntry(json, EntryType.Debug);
                }
                catch (Exception jsonEx)
                {
                    // A serialization failure is logged as an Error entry instead of being thrown.
                    WriteEntry(jsonEx.Message, EntryType.Error);
                }
            }
        }
    }
}
