/*
 * Tests for SmtpMail against a local aiosmtpd server that stores every received message as a file
 * in a Maildir in a temporary folder. Each test sends through a client logged in with a user name
 * and password, then reads the single file in the "new" folder to check recipients, headers,
 * content type and attachment. A separate test writes and reloads the SMTP configuration file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using PribeNex;
using Xunit;

namespace Tests
{
    public class SmtpTests : IDisposable
    {
        private readonly string maildir = Path.Combine(Path.GetTempPath(), "maildir-" + Guid.NewGuid().ToString("N"));
        private readonly Dienst server;
        private readonly SmtpMail mail;

        public SmtpTests()
        {
            // The Maildir layout needs its tmp, new and cur folders to exist before the server
            // starts.
            foreach (var unter in new[] { "tmp", "new", "cur" }) Directory.CreateDirectory(Path.Combine(maildir, unter));
            // The doubled braces yield a literal "{port}" in the interpolated string, which Dienst
            // replaces with the chosen port.
            server = new Dienst($"-m aiosmtpd -n -l 127.0.0.1:{{port}} -c aiosmtpd.handlers.Mailbox {maildir}");
            // With no user name SmtpMail asks for default credentials, which Mono does not support.
            var passwort = new SecureString();
            foreach (char c in "geheim") passwort.AppendChar(c);
            mail = new SmtpMail("127.0.0.1", server.Port, false, "benutzer", passwort);
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(maildir, true);
        }

        /// <summary>
        /// Single fails when no message arrived or when more than one did.
        /// </summary>
        private string EinzigeNachricht() => File.ReadAllText(Directory.GetFiles(Path.Combine(maildir, "new")).Single());

        [Fact]
        public void Send_StelltTextnachrichtZu()
        {
            Assert.True(mail.Send("absender@beispiel.de", "empfaenger@beispiel.de", "Hallo", "Ein kurzer Text.", out string fehler), fehler);

            string nachricht = EinzigeNachricht();
            // The Mailbox handler adds an X-RcptTo header listing the envelope recipients.
            Assert.Contains("X-RcptTo: empfaenger@beispiel.de", nachricht);
            Assert.Contains("Subject: Hallo", nachricht);
            Assert.Contains("text/plain", nachricht);
            Assert.Contains("Ein kurzer Text.", nachricht);
        }

        [Fact]
        public void SendHtml_StelltHtmlZu()
        {
            Assert.True(mail.SendHtml("absender@beispiel.de", "empfaenger@beispiel.de", "Html", "<b>fett</b>", out string fehler), fehler);

            string nachricht = EinzigeNachricht();
            Assert.Contains("text/html", nachricht);
            Assert.Contains("<b>fett</b>", nachricht);
        }

        [Fact]
        public void Send_MitKopieBlindkopieUndAnhang()
        {
            string anhang = Path.Combine(maildir, "bericht.txt");
            File.WriteAllText(anhang, "Inhalt des Berichts");

            // The semicolon-separated To value becomes two recipients; copy and blind copy are
            // passed as separate arguments.
            Assert.True(mail.Send("absender@beispiel.de", "a@beispiel.de;b@beispiel.de", "kopie@beispiel.de", "blind@beispiel.de",
                                  "Bericht", "Siehe Anhang.", false, anhang, out string fehler), fehler);

            string nachricht = EinzigeNachricht();
            Assert.Contains("X-RcptTo: a@beispiel.de, b@beispiel.de, kopie@beispiel.de, blind@beispiel.de", nachricht);
            Assert.Contains("Cc: kopie@beispiel.de", nachricht);
            // The blind-copy address is in the envelope but not in the headers.
            Assert.DoesNotContain("Bcc:", nachricht);
            Assert.Contains("bericht.txt", nachricht);
        }

        [Fact]
        public void Send_UngueltigeAdresseGibtFehlertext()
        {
            // An invalid address makes Send return false with the exception type in the text, and
            // nothing is delivered.
            Assert.False(mail.Send("absender@beispiel.de", "keine adresse", "x", "y", out string fehler));
            Assert.StartsWith("FormatException occured:", fehler);
            Assert.Empty(Directory.GetFiles(Path.Combine(maildir, "new")));
        }

        [Fact]
        public void Konfigdatei_WirdGeschriebenUndGelesen()
        {
            // The file lives next to the assembly and is deleted before and after, so no earlier
            // copy affects the result.
            string datei = Path.Combine(Anwendung.GetAssemblyDirectoryName(), "mconfig.bin");
            try
            {
                File.Delete(datei);
                Assert.False(SmtpMail.VersucheLadenDerSmtpKonfiguration(out var keine, out string info));
                Assert.Null(keine);
                Assert.Contains("nicht gefunden", info);

                // The generated file can then be loaded back into an SmtpMail instance.
                SmtpMail.ErzeugeSmtpKonfigDatei();
                Assert.True(SmtpMail.VersucheLadenDerSmtpKonfiguration(out var smtp, out info), info);
                Assert.NotNull(smtp);
                Assert.Equal("<SMTP_PASSWORD>", SmtpMail.DebugHoleKlartextPasswort());
            }
            finally
            {
                File.Delete(datei);
            }
        }
    }
}
