using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace PribeNex
{
    /// <summary>
    /// Holds one fixed 32-byte key and 16-byte IV. Encryption and decryption both use this same
    /// pair, so data only round-trips with the identical key and IV.
    /// </summary>
    public class AesVerschluesselung
    {
        private readonly byte[] schluessel;
        private readonly byte[] iv;

        // Konstruktor, der die Schlüssel und IV als Byte-Array erwartet
        public AesVerschluesselung(byte[] schluessel, byte[] iv)
        {
            // 32 bytes selects AES-256. A wrong-length array or key file fails here at
            // construction, not at the first Key assignment.
            if (schluessel == null || schluessel.Length != 32) // AES-Schlüssel muss 32 Bytes lang sein
                throw new ArgumentException("Der Schlüssel muss ein Byte-Array mit einer Länge von 32 Bytes sein.");

            if (iv == null || iv.Length != 16) // AES-IV muss 16 Bytes lang sein
                throw new ArgumentException("Der Initialisierungsvektor (IV) muss ein Byte-Array mit einer Länge von 16 Bytes sein.");

            // Arrays are stored by reference, so later changes to the caller's array change what
            // this instance uses.
            this.schluessel = schluessel;
            this.iv = iv;
        }

        public byte[] Verschluesseln(string klartext)
        {
            // Empty text is rejected like null, so callers must never pass an empty string.
            if (string.IsNullOrEmpty(klartext))
                throw new ArgumentNullException(nameof(klartext));

            using (Aes aes = Aes.Create())
            {
                aes.Key = schluessel;
                aes.IV = iv;
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(cs))
                        {
                            sw.Write(klartext);
                        }
                        // ToArray runs after the writer is disposed. Disposing flushes the
                        // CryptoStream, which writes the final padded block; reading earlier would
                        // give truncated ciphertext. ToArray still works on a closed MemoryStream.
                        return ms.ToArray();
                    }
                }
            }
        }

        public string Entschluesseln(byte[] verschluesselt)
        {
            if (verschluesselt == null || verschluesselt.Length == 0)
                throw new ArgumentNullException(nameof(verschluesselt));

            using (Aes aes = Aes.Create())
            {
                aes.Key = schluessel;
                aes.IV = iv;
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (MemoryStream ms = new MemoryStream(verschluesselt))
                {
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        // Reads UTF-8 to match the writer's default encoding. A wrong key, IV or
                        // truncated input normally throws on the final block instead of returning
                        // text.
                        using (StreamReader sr = new StreamReader(cs))
                        {
                            return sr.ReadToEnd();
                        }
                    }
                }
            }
        }

        // Methode, um Schlüssel und IV in einer Datei zu speichern
        public void SchlüsselInDateiSchreiben(string dateipfad)
        {
            // FileMode.Create overwrites an existing file.
            using (FileStream fs = new FileStream(dateipfad, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                // Layout is int32 length, key bytes, int32 length, IV bytes, e.g. 4 + 32 + 4 + 16
                // = 56 bytes. AesVerschluesselungAusDateiLesen reads in exactly this order.
                writer.Write(schluessel.Length);  // Die Länge des Schlüssels speichern
                writer.Write(schluessel);         // Den Schlüssel selbst speichern

                writer.Write(iv.Length);          // Die Länge des IV speichern
                writer.Write(iv);                 // Den IV selbst speichern
            }
        }

        // Statische Methode zum Erstellen einer AesVerschluesselung-Instanz aus einer Datei
        public static AesVerschluesselung AesVerschluesselungAusDateiLesen(string dateipfad)
        {
            byte[] schluessel;
            byte[] iv;

            using (FileStream fs = new FileStream(dateipfad, FileMode.Open))
            using (BinaryReader reader = new BinaryReader(fs))
            {
                // Schlüssel einlesen
                int schluesselLaenge = reader.ReadInt32();  // Die gespeicherte Länge des Schlüssels lesen
                // ReadBytes returns fewer bytes at end of file, so a short file gives a
                // wrong-length array and the constructor throws.
                schluessel = reader.ReadBytes(schluesselLaenge); // Schlüssel als Byte-Array einlesen

                // IV einlesen
                int ivLaenge = reader.ReadInt32();  // Die gespeicherte Länge des IV lesen
                iv = reader.ReadBytes(ivLaenge);    // IV als Byte-Array einlesen
            }

            // Eine neue Instanz der AesVerschluesselung-Klasse erstellen
            return new AesVerschluesselung(schluessel, iv);
        }

        /// <summary>
        /// Aes.Create defaults to a 256-bit key, so the result is 32 bytes and passes the
        /// constructor check.
        /// </summary>
        public static byte[] GenerateKey()
        {
            using (Aes aes = Aes.Create())
            {
                aes.GenerateKey();
                return aes.Key;
            }
        }

        /// <summary>
        /// The IV always has the 16-byte AES block size.
        /// </summary>
        public static byte[] GenerateIV()
        {
            using (Aes aes = Aes.Create())
            {
                aes.GenerateIV();
                return aes.IV;
            }
        }
    }


}
