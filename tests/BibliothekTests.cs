/*
 * Tests for the PribeNex library. They cover the line layout of FileLog, its level filter and
 * truncation, rollover into timestamped backups, group headers and JSON output. They also cover
 * the AesVerschluesselung round trip and key file, LicenseManager key checks and registry storage,
 * caller details from Self and Anwendung, and the SQL literals made by ToSqlStringFormat. Every
 * test instance gets its own temporary folder in ordner, which Dispose removes, so no log file
 * survives into another test. The registry test deletes only the keys it created itself.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using PribeNex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit creates a new instance for every test and disposes it afterwards, so each test sees a
    /// fresh ordner.
    /// </summary>
    public class BibliothekTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps parallel or leftover runs from sharing a folder.
        /// </summary>
        private readonly string ordner = Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Tests that write nothing leave no folder behind, hence the existence check.
            if (Directory.Exists(ordner)) Directory.Delete(ordner, true);
        }

        private string Inhalt(FileLog log) => File.ReadAllText(log.FileLocation);

        [Fact]
        public void FileLog_KopfStufeEinrueckungUndKuerzung()
        {
            // Information as LogLevel suppresses Debug entries; MaxMessageLength 20 truncates
            // longer messages.
            var log = new FileLog(ordner, "app.log") { LogLevel = FileLog.EntryType.Information, MaxMessageLength = 20 };
            // A message with a line break is written over two lines.
            log.WriteEntry("Erste Zeile\nzweite", FileLog.EntryType.Warning);
            log.WriteEntry("Nur Debug", FileLog.EntryType.Debug);
            log.WriteEntry("abcdefghijklmnopqrstuvwx", FileLog.EntryType.Error);

            // Splitting on both separators keeps the check independent of the newline style the
            // log uses.
            var zeilen = Inhalt(log).Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // The level is padded to five characters, so "WARN" appears as "WARN ".
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} \| WARN  \| Erste Zeile$", zeilen[0]);
            // Follow-up lines are indented to the message column: 23 characters of timestamp, " |
            // ", five for the level and " | " give 34.
            Assert.Equal(new string(' ', 34) + "zweite", zeilen[1]);
            // The 24-character message is cut after 20 characters.
            Assert.EndsWith("| ERROR | abcdefghijklmnopqrst", zeilen[2]);
            // The rest of the cut message goes on an indented line giving the dropped count, 24 −
            // 20 = 4.
            Assert.Equal(new string(' ', 34) + "... [4 characters not displayed]", zeilen[3]);
            // Four lines in all: the Debug entry was filtered out.
            Assert.Equal(4, zeilen.Length);
        }

        [Fact]
        public void FileLog_VolleDateiWirdGesichertUndAlteSicherungenGeloescht()
        {
            // With these size and backup limits, 600-character entries force rollovers, and by the
            // fourth entry only two backups remain.
            var log = new FileLog(ordner, "app.log", 1, 2);
            for (int i = 1; i <= 4; i++)
            {
                log.WriteEntry(i + new string('x', 600), FileLog.EntryType.Information);
                // Backup names carry millisecond timestamps; the pause keeps them distinct and in
                // time order.
                Thread.Sleep(20);
            }

            // The fixed-width yyyyMMdd-HHmmss-fff stamp makes name order equal time order, so the
            // last element is the newest backup.
            var sicherungen = Directory.GetFiles(ordner, "app-*.log").OrderBy(f => f).ToArray();
            Assert.Equal(2, sicherungen.Length);
            Assert.Matches(@"app-\d{8}-\d{6}-\d{3}\.log$", sicherungen[1]);
            // The newest backup holds entry 3, while the live file holds only entry 4.
            Assert.Contains("| 3xxx", File.ReadAllText(sicherungen[1]));
            Assert.Contains("| 4xxx", Inhalt(log));
            Assert.DoesNotContain("| 3xxx", Inhalt(log));
        }

        [Fact]
        public void FileLog_GruppenkopfEinmalUndObjektAlsJson()
        {
            // With a date as group format, entries from the same day share one "*** date ***"
            // header.
            var log = new FileLog(ordner, "app.log") { NowGroupFormat = "yyyy-MM-dd" };
            log.WriteEntry("eins", FileLog.EntryType.Information);
            // The object is written at DEBUG level as indented JSON, hence the space in "\"Zahl\":
            // 3".
            log.WriteObjectAsJson(new { Name = "Wert", Zahl = 3 });

            string inhalt = Inhalt(log);
            Assert.Single(Regex.Matches(inhalt, @"\*\*\* \d{4}-\d\d-\d\d \*\*\*"));
            Assert.Contains("| DEBUG | {", inhalt);
            Assert.Contains("\"Zahl\": 3", inhalt);

            log.LogLevel = FileLog.EntryType.Information;
            // After LogLevel is raised to Information, the Debug-level JSON is no longer written.
            log.WriteObjectAsJson(new { Name = "Unsichtbar" });
            Assert.DoesNotContain("Unsichtbar", Inhalt(log));
        }

        [Fact]
        public void Aes_VerschluesseltUndLiestSchluesselAusDatei()
        {
            var aes = new AesVerschluesselung(AesVerschluesselung.GenerateKey(), AesVerschluesselung.GenerateIV());
            byte[] geheim = aes.Verschluesseln("Geheimer Text äöü");
            // The text includes umlauts, so the round trip also checks the text encoding.
            Assert.Equal("Geheimer Text äöü", aes.Entschluesseln(geheim));

            Directory.CreateDirectory(ordner);
            string datei = Path.Combine(ordner, "schluessel.bin");
            // The key file is read back below to build a second instance that can decrypt the same
            // bytes.
            aes.SchlüsselInDateiSchreiben(datei);
            Assert.Equal(56, new FileInfo(datei).Length);
            Assert.Equal("Geheimer Text äöü", AesVerschluesselung.AesVerschluesselungAusDateiLesen(datei).Entschluesseln(geheim));

            // A 16-byte key is rejected, and below an 8-byte IV is rejected as well.
            Assert.Throws<ArgumentException>(() => new AesVerschluesselung(new byte[16], new byte[16]));
            Assert.Throws<ArgumentException>(() => new AesVerschluesselung(new byte[32], new byte[8]));
            // Empty plaintext throws ArgumentNullException, not ArgumentException.
            Assert.Throws<ArgumentNullException>(() => aes.Verschluesseln(""));
        }

        [Fact]
        public void LicenseManager_PrueftSchluessel()
        {
            // The key binds an e-mail address and an expiry date.
            string schluessel = LicenseManager.GenerateLicenseKey("kunde@beispiel.de", DateTime.Today.AddDays(30));

            Assert.True(LicenseManager.ValidateLicenseKey(schluessel, "kunde@beispiel.de"));
            Assert.False(LicenseManager.ValidateLicenseKey(schluessel, "andere@beispiel.de"));
            // A key that expired yesterday is invalid even for the right address.
            Assert.False(LicenseManager.ValidateLicenseKey(LicenseManager.GenerateLicenseKey("kunde@beispiel.de", DateTime.Today.AddDays(-1)), "kunde@beispiel.de"));
            // Malformed keys return false instead of throwing: no separator, too few parts, or an
            // unparsable date part.
            Assert.False(LicenseManager.ValidateLicenseKey("ohne-trenner", "kunde@beispiel.de"));
            Assert.False(LicenseManager.ValidateLicenseKey("a|b", "kunde@beispiel.de"));
            Assert.False(LicenseManager.ValidateLicenseKey("a|kein-datum|c", "kunde@beispiel.de"));
        }

        /// <summary>The first key on the path that does not exist yet: what a test that writes there must remove.</summary>
        private static string NeuerSchluessel(string pfad)
        {
            // Builds each prefix of the path in turn, from the first segment to the full path.
            var teile = pfad.Split('\\');
            for (int i = 1; i <= teile.Length; i++)
            {
                string teil = string.Join("\\", teile.Take(i));
                // OpenSubKey returns null for a missing key; the using disposes any key it did
                // open.
                using (var key = Registry.CurrentUser.OpenSubKey(teil))
                    if (key == null) return teil;
            }
            // Null means the whole path already exists.
            return null;
        }

        [Fact]
        public void LicenseManager_SpeichertUndLiestAusDerRegistry()
        {
            // These are the two registry paths LicenseManager writes; only the part this test
            // creates is recorded for removal.
            string[] neu = { NeuerSchluessel(@"SOFTWARE\MCodeFragments"), NeuerSchluessel(@"SOFTWARE\Microsoft\Notepad") };
            // If either path already exists completely, the test stops here instead of overwriting
            // existing data.
            Assert.DoesNotContain(null, neu);
            try
            {
                // Nothing is stored yet, so no expiry date is found.
                Assert.Null(LicenseManager.GetLicenseExpirationDate());

                var ablauf = new DateTime(2030, 5, 17);
                LicenseManager.SaveLicenseInfo("kunde@beispiel.de", ablauf, "SCHLUESSEL");

                Assert.Equal(Tuple.Create("kunde@beispiel.de", ablauf, "SCHLUESSEL"), LicenseManager.LoadLicenseInfo());
                // After a save, GetSecKey reads back "1".
                Assert.Equal("1", LicenseManager.GetSecKey());
                Assert.Equal(ablauf, LicenseManager.GetLicenseExpirationDate());
            }
            finally
            {
                // Passing false makes the delete quiet when a key is already gone.
                foreach (var schluessel in neu) Registry.CurrentUser.DeleteSubKeyTree(schluessel, false);
            }
        }

        [Fact]
        public void Self_SchreibtInformationenUndFehler()
        {
            var log = new FileLog(ordner, "self.log");
            // Self writes the machine name and the calling method, qualified with its namespace.
            Self.LogSelectedSelfInformation(log);
            // The inner exception is logged at DEBUG, below the ERROR line of the outer one.
            Self.LogErrorInformation(log, new InvalidOperationException("Außen", new Exception("Innen")));

            string inhalt = Inhalt(log);
            Assert.Contains("| INFO  | Computername: " + Environment.MachineName, inhalt);
            Assert.Contains("| INFO  | Klasse und Methode: Tests.BibliothekTests.Self_SchreibtInformationenUndFehler", inhalt);
            Assert.Contains("| ERROR | Fehler aufgetreten: Außen", inhalt);
            Assert.Contains("| DEBUG | Innere Ausnahme: Innen", inhalt);
        }

        [Fact]
        public void Anwendung_NenntDenAufrufer()
        {
            // Unlike Self, Anwendung names the caller without its namespace.
            Assert.Equal("BibliothekTests.Anwendung_NenntDenAufrufer", Anwendung.GetClassAndMethodName());
            Assert.Equal("BibliothekTests", Anwendung.GetClassName());
        }

        [Fact]
        public void ToSQLFormat_Literale()
        {
            var kultur = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a decimal comma, so the checks below show that numbers are written with a
            // dot whatever the culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Embedded single quotes are doubled inside the quoted literal.
                Assert.Equal("'O''Brien'", "O'Brien".ToSqlStringFormat());
                Assert.Equal("NULL", ((string)null).ToSqlStringFormat());
                // Without arguments a DateTime becomes an ODBC timestamp escape.
                Assert.Equal("{ts '2026-12-14 09:05:00'}", new DateTime(2026, 12, 14, 9, 5, 0).ToSqlStringFormat());
                Assert.Equal("{d '2026-12-14'}", new DateTime(2026, 12, 14).ToSqlStringFormat("d", "yyyy-MM-dd"));
                // An unknown escape type such as "x" throws ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => DateTime.Now.ToSqlStringFormat("x", "yyyy"));
                // Booleans become 1, and null nullable values become NULL.
                Assert.Equal("1", true.ToSqlStringFormat());
                Assert.Equal("NULL", ((bool?)null).ToSqlStringFormat());
                Assert.Equal("NULL", ((int?)null).ToSqlStringFormat());
                Assert.Equal("1.5", 1.5.ToSqlStringFormat());
                Assert.Equal("2.25", 2.25m.ToSqlStringFormat());
                Assert.Equal("0.5", ((float?)0.5f).ToSqlStringFormat());
            }
            finally
            {
                // The thread culture would otherwise leak into later tests that run on the same
                // thread.
                Thread.CurrentThread.CurrentCulture = kultur;
            }
        }
    }
}
