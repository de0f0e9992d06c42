using System;
using System.Security;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Security.Cryptography;


namespace PribeNex
{
    /// <summary>
    /// Klasse, die für Versenden von E-Mails mit SMTP-Protokoll benutzt wird.
    /// </summary>
    public class SmtpMail
    {
        /// <summary>
        /// Created once in the constructor and shared by every instance Send call, so host, port,
        /// SSL and credentials stay fixed for the lifetime of the object.
        /// </summary>
        private readonly SmtpClient smtpClient;

        /// <summary>
        /// Konstruktor für SmtpMail.
        /// </summary>
        /// <param name="host">the name or IP address of the host used for SMTP transactions.</param>
        /// <param name="port">the port to be used on the host.</param>
        /// <param name="enableSsl">specify whether have to use secure communication.</param>
        /// <param name="userName">username to access mailbox.</param>
        /// <param name="password">password of the username.</param>
        public SmtpMail(string host, int port, bool enableSsl, string userName, SecureString password)
        {
            smtpClient = CreateSmtpClient(host, port, enableSsl, userName, password);
        }

        /// <summary>
        /// Send email query.
        /// </summary>
        /// <param name="from">mail address which send a mail.</param>
        /// <param name="to">mail address which receive a mail.</param>
        /// <param name="subject">subject of email.</param>
        /// <param name="body">body of email.</param>
        /// <param name="errorMessage">error message if sending email failed.</param>
        /// <returns>true : success to send email, false : failed  to send email.</returns>
        public bool Send(string from, string to, string subject, string body, out string errorMessage)
        {
            // Plain-text mail without CC, BCC or attachments. The empty strings make
            // CreateMailMessage skip those lists.
            return Send(from, to, string.Empty, string.Empty, subject, body, false, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Send html formatted email query.
        /// </summary>
        /// <param name="from">mail address which send a mail.</param>
        /// <param name="to">mail address which receive a mail.</param>
        /// <param name="subject">subject of email.</param>
        /// <param name="body">body of email.</param>
        /// <param name="errorMessage">error message if sending email failed.</param>
        /// <returns>true : success to send email, false : failed  to send email.</returns>
        public bool SendHtml(string from, string to, string subject, string body, out string errorMessage)
        {
            // Same as the plain Send, but with isBodyHtml set to true.
            return Send(from, to, string.Empty, string.Empty, subject, body, true, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Send email query with additional detail properties.
        /// </summary>
        /// <param name="from">mail address which send a mail.</param>
        /// <param name="to">mail address which receive a mail.</param>
        /// <param name="cc">mail address which receive a mail with carbon copy. (multiple value delimited by ';')</param>
        /// <param name="bcc">mail address which receive a mail with blind carbon copy. (multiple value delimited by ';')</param>
        /// <param name="subject">subject of email.</param>
        /// <param name="body">body of email.</param>
        /// <param name="isBodyHtml">specify format of body. true : html, false : plain text.</param>
        /// <param name="files">path of files to be attached. (multiple value delimited by ';')</param>
        /// <param name="errorMessage">error message if sending email failed.</param>
        /// <returns>true : success to send email, false : failed  to send email.</returns>
        public bool Send(string from, string to, string cc, string bcc, string subject, string body, bool isBodyHtml, string files, out string errorMessage) 
        {
            bool success;
            // Declared outside the try so that the message can still be disposed after the catch.
            MailMessage message = null;

            try
            {
                message = CreateMailMessage(from, to, cc, bcc, subject, body, isBodyHtml, files);
                // The static Send catches SMTP delivery errors itself and reports them as false
                // plus a message. Only errors while building the message reach the catch below.
                success = Send(message, smtpClient, out errorMessage);
            }
            catch (Exception ex)
            {
                success = false;
                // Unlike the static Send, this text also carries the stack trace.
                errorMessage = ex.GetType().Name + " occured:\n" + ex.Message + "\n" + ex.StackTrace;
            }

            // Runs on both paths and closes any attachment files. If CreateMailMessage threw,
            // message is still null here, because that method disposes its own partial message
            // before rethrowing.
            message?.Dispose();
            return success;
        }

        /// <summary>
        /// Create a SmtpClient class instance.
        /// </summary>
        /// <param name="host">the name or IP address of the host used for SMTP transactions.</param>
        /// <param name="port">the port to be used on the host.</param>
        /// <param name="enableSsl">specify whether have to use secure communication.</param>
        /// <param name="userName">username to access mailbox.</param>
        /// <param name="password">password of the username.</param>
        /// <returns>SmtpClient class instance.</returns>
        public static SmtpClient CreateSmtpClient(string host, int port, bool enableSsl, string userName, SecureString password)
        {
            SmtpClient client;
            try
            {
                client = new SmtpClient
                {
                    Host = host,
                    Port = port,
                    EnableSsl = enableSsl,
                };

                // Without a user name, the client authenticates with the default credentials of
                // the running account and the password argument is not used.
                if (!string.IsNullOrEmpty(userName))
                {
                    // If the SMTPServer property is null or if the credentials used to authenticate the host.
                    // The UseDefaultCredentials property overrides the Credentials property.
                    client.UseDefaultCredentials = false;
                    client.Credentials = new NetworkCredential(userName, password);
                }
                else
                {
                    client.UseDefaultCredentials = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return client;
        }

        /// <summary>
        /// Create a MailMessage class instance.
        /// </summary>
        /// <param name="from">mail address which send a mail.</param>
        /// <param name="to">mail address which receive a mail.</param>
        /// <param name="cc">mail address which receive a mail with carbon copy. (multiple value delimited by ';')</param>
        /// <param name="bcc">mail address which receive a mail with blind carbon copy. (multiple value delimited by ';')</param>
        /// <param name="subject">subject of email.</param>
        /// <param name="body">body of email.</param>
        /// <param name="isBodyHtml">specify format of body. true : html, false : plain text.</param>
        /// <param name="files">path of files to be attached. (multiple value delimited by ';')</param>
        /// <returns></returns>
        public static MailMessage CreateMailMessage(string from, string to, string cc, string bcc, string subject, string body, bool isBodyHtml, string files) 
        {
            MailMessage message = null;
            try
            {
                // MailAddress throws for a null, empty or malformed sender. That exception goes to
                // the catch below.
                message = new MailMessage
                {
                    From = new MailAddress(from),
                    Subject = subject,
                    Body = body,
                    IsBodyHtml = isBodyHtml,
                };

                if (!string.IsNullOrEmpty(to))
                {
                    // Lists are split on ';' and empty entries are dropped, so "a@x;;b@x;" yields
                    // two recipients. A null or empty list adds nobody.
                    foreach (string recipient in to.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        message.To.Add(new MailAddress(recipient));
                    }
                }

                if (!string.IsNullOrEmpty(cc))
                {
                    foreach (string recipient in cc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        message.CC.Add(new MailAddress(recipient));
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    foreach (string recipient in bcc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        message.Bcc.Add(new MailAddress(recipient));
                    }
                }

                if (!string.IsNullOrEmpty(files))
                {
                    foreach (string path in files.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Attachment opens the file at the given path, so a missing file throws
                        // here.
                        message.Attachments.Add(new Attachment(path));
                    }
                }
            }
            catch (Exception ex)
            {
                // Disposing the partly built message releases the attachments that were already
                // opened before the failure.
                message?.Dispose();
                throw ex;
            }

            return message;
        }

        /// <summary>
        /// Send a email.
        /// </summary>
        /// <param name="mail">an object of MailMessage class</param>
        /// <param name="smtp">an object of SmtpClient class</param>
        /// <param name="errorMessage">error message if sending email failed.</param>
        /// <returns>true : success to send email, false : failed  to send email.</returns>
        public static bool Send(MailMessage mail, SmtpClient smtp, out string errorMessage)
        {
            // Every catch below sets this to false, so true is returned only when smtp.Send
            // completes without an exception.
            bool isSuccess = true;
            errorMessage = string.Empty;

            try
            {
                smtp.Send(mail);
            }
            catch (SmtpFailedRecipientsException ex)
            {
                // This handler must stay ahead of the SmtpException one, because
                // SmtpFailedRecipientsException derives from SmtpException. It writes one line per
                // failed recipient, with that recipient's status code name.
                isSuccess = false;
                errorMessage = "Recipients failed:";

                for (int n = 0; n < ex.InnerExceptions.Length; n++)
                {
                    // Enum.GetName returns null for a status code without a named member, which
                    // leaves only the arrow.
                    errorMessage += "\n" + ex.InnerExceptions[n].FailedRecipient + " -> " + Enum.GetName(typeof(SmtpStatusCode), ex.InnerExceptions[n].StatusCode);
                }
            }
            catch (SmtpException ex)
            {
                isSuccess = false;
                // Every other SmtpException lands here with this connection text, including a
                // single SmtpFailedRecipientException.
                errorMessage = "Connection to SMTP host " + smtp.Host + " failed -> " + Enum.GetName(typeof(SmtpStatusCode), ex.StatusCode);

            }
            catch (Exception ex)
            {
                isSuccess = false;
                errorMessage = ex.GetType().Name + " occured:\n" + ex.Message;
            }

            return isSuccess;
        }


        /// <summary>
        /// Erzeugt eine mconfig.bin mit Standardparametern.
        /// </summary>
        public static void ErzeugeSmtpKonfigDatei()
        {
            // The config file always sits next to the assembly under this fixed name, and both
            // readers below look for it there.
            var konfigDatei = Path.Combine(Anwendung.GetAssemblyDirectoryName(), "mconfig.bin");

            string host = "smtp.mailhost.example";
            int port = 587;
            bool ssl = true;
            string user = "admin@mailhost.example";
            string passwort = "<SMTP_PASSWORD>";

            // Each call creates a new key and IV. The file written below can therefore only be
            // decrypted with the key and IV stored in that same file.
            byte[] key = AesVerschluesselung.GenerateKey();
            byte[] iv = AesVerschluesselung.GenerateIV();
            var aes = new AesVerschluesselung(key, iv);
            byte[] verschluesseltesPasswort = aes.Verschluesseln(passwort);

            // File.Create overwrites an existing file. The write order is the file format: host,
            // port, SSL flag, user, then the encrypted password, key and IV, each as a length plus
            // bytes.
            using (var writer = new BinaryWriter(File.Create(konfigDatei)))
            {
                // Write(string) prefixes the text with its length, which is exactly what
                // ReadString expects when reading it back.
                writer.Write(host);
                writer.Write(port);
                writer.Write(ssl);
                writer.Write(user);
                // Write(byte[]) writes no length of its own, so each array is preceded by its
                // Int32 length.
                writer.Write(verschluesseltesPasswort.Length);
                writer.Write(verschluesseltesPasswort);
                writer.Write(key.Length);
                writer.Write(key);
                writer.Write(iv.Length);
                writer.Write(iv);
            }
        }

        /// <summary>
        /// Lädt die SMTP-Konfiguration aus der mconfig.bin und erstellt daraus eine SmtpMail-Instanz.
        /// </summary>
        public static SmtpMail LadeAusKonfigDatei()
        {
            // The reads must mirror the write order in ErzeugeSmtpKonfigDatei. A file that is too
            // short throws EndOfStreamException on a later Read call.
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(Anwendung.GetAssemblyDirectoryName(), "mconfig.bin"))))
            {
                string host = reader.ReadString();
                int port = reader.ReadInt32();
                bool ssl = reader.ReadBoolean();
                string user = reader.ReadString();

                int passLength = reader.ReadInt32();
                // ReadBytes returns fewer bytes at the end of the stream instead of throwing. A
                // short array therefore only shows up in a later read or in the decryption.
                byte[] encryptedPassword = reader.ReadBytes(passLength);

                int keyLength = reader.ReadInt32();
                byte[] key = reader.ReadBytes(keyLength);


                int ivLength = reader.ReadInt32();
                byte[] iv = reader.ReadBytes(ivLength);


                var aes = new AesVerschluesselung(key, iv);
                string klartext = aes.Entschluesseln(encryptedPassword);

                // NetworkCredential takes a SecureString, so the text is copied in char by char.
                // MakeReadOnly blocks any later change.
                SecureString secure = new SecureString();
                foreach (char c in klartext)
                    secure.AppendChar(c);
                secure.MakeReadOnly();

                // The instance is created inside the using block, so the file is closed when this
                // method returns.
                return new SmtpMail(
                    host: host,
                    port: port,
                    enableSsl: ssl,
                    userName: user,
                    password: secure
                );
            }

        }

        /// <summary>
        /// Debug, um das Klartextpasswort in einer mconfig.bin anzuzeigen.
        /// </summary>
        /// <returns>Das entschlüsselte Klartextpasswort.</returns>
        public static string DebugHoleKlartextPasswort()
        {
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(Anwendung.GetAssemblyDirectoryName(), "mconfig.bin"))))
            {
                // Host, port, SSL flag and user are read only to move the stream forward to the
                // password block.
                reader.ReadString();
                reader.ReadInt32();
                reader.ReadBoolean();
                reader.ReadString();

                int passLength = reader.ReadInt32();
                byte[] encryptedPassword = reader.ReadBytes(passLength);

                // Key
                int keyLength = reader.ReadInt32();
                byte[] key = reader.ReadBytes(keyLength);

                // IV
                int ivLength = reader.ReadInt32();
                byte[] iv = reader.ReadBytes(ivLength);

                var aes = new AesVerschluesselung(key, iv);
                return aes.Entschluesseln(encryptedPassword);
            }
        }

        public static bool VersucheLadenDerSmtpKonfiguration(out SmtpMail smtp, out string infoText)
        {
            string pfad = System.IO.Path.Combine(Anwendung.GetAssemblyDirectoryName(), "mconfig.bin");

            infoText = $"Pfad: {pfad}";
            smtp = null;

            // A missing file is reported through infoText instead of an exception, and smtp stays
            // null.
            if (!System.IO.File.Exists(pfad))
            {
                infoText += "\n❌ Datei mconfig.bin wurde nicht gefunden.";
                return false;
            }

            try
            {
                smtp = SmtpMail.LadeAusKonfigDatei();
                infoText += "\n✅ Konfiguration erfolgreich geladen.";
                return true;
            }
            catch (Exception ex)
            {
                // Any error while loading ends with false and smtp still null.
                infoText += $"\n❌ Fehler beim Laden: {ex.Message}";
                return false;
            }
        }

    }
}
