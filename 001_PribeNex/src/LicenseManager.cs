/*
 * Creates and checks machine-bound license keys and stores license data in the current user's
 * registry. A key is a hash over email, expiry date and machine name, followed by the date and
 * machine name in plain text. Validation parses the date from the key and regenerates the key for
 * the given email on this machine. SaveLicenseInfo and LoadLicenseInfo round-trip email, date and
 * key under RegKey, and SaveLicenseInfo also sets a marker value under SecKey that GetSecKey reads
 * back.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace PribeNex
{
    public static class LicenseManager
    {
        private const string secretKey = "your-secret-key";
        private const string RegKey = "SOFTWARE\\MCodeFragments";
        private const string SecKey = "SOFTWARE\\Microsoft\\Notepad";

        public static string GenerateLicenseKey(string email, DateTime expirationDate)
        {
            string workstationName = Environment.MachineName;
            // The invariant culture keeps the date text identical on every machine, which the
            // ordinal comparison in ValidateLicenseKey depends on.
            string data = $"{email}|{expirationDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}|{workstationName}";

            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
            {
                byte[] hashBytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(data));

                using (SHA1Managed hasher = new SHA1Managed())
                {
                    // The 32-byte HMAC is hashed again with SHA-1, which gives 20 bytes and a
                    // 28-character Base64 prefix.
                    byte[] hashedBytes = hasher.ComputeHash(hashBytes);
                    return $"{Convert.ToBase64String(hashedBytes)}|{expirationDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}|{workstationName}";
                }
            }
        }

        public static bool ValidateLicenseKey(string licenseKey, string email)
        {
            if (string.IsNullOrEmpty(licenseKey) || !licenseKey.Contains("|"))
                return false;

            string[] parts = licenseKey.Split('|');
            // Base64 never contains |, so a well-formed key splits into exactly three parts: hash,
            // date and machine name.
            if (parts.Length != 3)
                return false;

            // The key's own date serves for both the expiry check and the regeneration. The parsed
            // date is midnight, so a key expires as soon as its stated day begins.
            if(!DateTime.TryParseExact(parts[1], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                                       System.Globalization.DateTimeStyles.None, out DateTime expirationDate))
                return false;

            // Ablaufdatum prüfen
            if (DateTime.Now > expirationDate)
                return false;

            // Regenerating with the current machine name means a key created on another machine,
            // or for another email, never matches.
            string generatedLicenseKey = GenerateLicenseKey(email, expirationDate);

            return string.Equals(licenseKey, generatedLicenseKey, StringComparison.Ordinal);
        }

        public static void SaveLicenseInfo(string email, DateTime expirationDate, string licenseKey)
        {
            // Schreibe in den aktuellen Benutzer-Hive (HKCU)
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
            {
                key.SetValue("Email", email);
                key.SetValue("ExpirationDate", expirationDate.ToString("yyyy-MM-dd")); // Setze das Datum im Format "yyyy-MM-dd"
                key.SetValue("LicenseKey", licenseKey);
            }

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SecKey))
            {
                key.SetValue("MInstallation", "1");                
            }

        }

        public static Tuple<string, DateTime, string> LoadLicenseInfo()
        {
            string email = null;
            DateTime expirationDate = DateTime.MinValue;
            string licenseKey = null;

            // Lese aus dem aktuellen Benutzer-Hive (HKCU)
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegKey))
            {
                if (key != null)
                {
                    email = key.GetValue("Email") as string;
                    // A missing or malformed date leaves expirationDate at DateTime.MinValue,
                    // which GetLicenseExpirationDate treats as no date.
                    DateTime.TryParseExact(key.GetValue("ExpirationDate") as string, "yyyy-MM-dd",
                        System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.None, out expirationDate);
                    licenseKey = key.GetValue("LicenseKey") as string;
                }
            }

            return Tuple.Create(email, expirationDate, licenseKey);
        }

        public static string GetSecKey()
        {
            string licenseKey = null;

            // Lese aus dem aktuellen Benutzer-Hive (HKCU)
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SecKey))
            {
                if (key != null)
                {
                    licenseKey = key.GetValue("MInstallation") as string;
                }
            }

            return licenseKey;
        }

        public static DateTime? GetLicenseExpirationDate()
        {
            var licenseInfo = LoadLicenseInfo();
            // Returns null unless both an email and a parsed date were found.
            if (licenseInfo.Item1 != null && licenseInfo.Item2 != DateTime.MinValue)
            {
                return licenseInfo.Item2;
            }
            return null;
        }

    }
}
