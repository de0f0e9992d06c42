/*
 * Registers and checks licenses against a remote HTTP license server and keeps a local record per
 * product in the current user's registry. The record is the text email|product|hwid|status,
 * AES-encrypted with the key and IV read from lizenzconfig.bin next to this library, then stored
 * Base64-encoded under RegistryPath plus the product name. RegistriereNeueLizenzAsync posts email,
 * hardware id and product name, and writes the record on success. PruefeLizenzAsync reads the
 * record back, looks up the server's product id, posts email, stored hwid and id, and maps the
 * reply to a LizenzErgebnis with a dialog mode.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PribeNex
{
    public static class OnlineLicenseManager
    {
        // Adresse des Lizenzservers, einstellbar über die Umgebungsvariable LIZENZSERVER_URL
        private static string LizenzServerUrl => Environment.GetEnvironmentVariable("LIZENZSERVER_URL") ?? "https://api.licensing.example";
        /// <summary>
        /// Built from LizenzServerUrl on each access, so changing LIZENZSERVER_URL at run time also
        /// redirects later calls.
        /// </summary>
        private static string API_URL => LizenzServerUrl + "/lizenz_check.php";
        private const string API_KEY = "YOUR_API_KEY"; // Dein API-Key
        private const string RegistryPath = "SOFTWARE\\BelriFen_Lizenz";

        // 🔐 Konfigurationsdatei
        private const string LizenzKonfigPfad = "lizenzconfig.bin";

        public static string LizenzKonfigPfadVoll
        {
            // Depends on Anwendung.GetAssemblyDirectoryName, which throws if the assembly has no
            // file location.
            get { return Path.Combine(Anwendung.GetAssemblyDirectoryName(), LizenzKonfigPfad); }
        }

        public static AesVerschluesselung LadeFixeAesInstanz()
        {
            // Reads the file on every call. A missing or malformed file throws, which
            // LadeLizenzInfo swallows but SpeichereLizenzInfo does not.
            return AesVerschluesselung.AesVerschluesselungAusDateiLesen(LizenzKonfigPfadVoll);
        }

        /// <summary>
        ///     Registriert eine neue Lizenz serverseitig für die angegebene E-Mail und den Host.
        /// </summary>
        public static async Task<(bool erfolg, string fehlertext)> RegistriereNeueLizenzAsync(string email)
        {
            // Built the same way as in SpeichereLizenzInfo. The stored copy is what
            // PruefeLizenzAsync later sends.
            string hwid
                       = Self.GetMacAddress() + " - " + Environment
                                                                    .MachineName;
            string produktName = Anwendung.GetAssemblyFileNameWithoutExtension();
            await Self.GetPublicIpAsync();

            var payload = new
            {
                email,
                hwid,
                produkt_name = produktName,
                api_key = API_KEY
            };

            bool erfolg = false;
            string lizenzschluessel = null;
            string fehlertext = null;

            try
            {
                string json = JsonConvert.SerializeObject(payload);
                using (HttpClient client = new HttpClient())
                using (StringContent content = new StringContent(json, Encoding.UTF8, "application/json"))
                {
                    string serverURL = LizenzServerUrl + "/lizenz_benutzer_registrieren.php";

                    HttpResponseMessage response = await client.PostAsync(serverURL, content);
                    string responseText = await response.Content.ReadAsStringAsync();

                    // JSON-Antwort auswerten (z. B. {"status":"ok", "lizenz":"XYZ"})
                    JObject result = JObject.Parse(responseText);

                    // Success requires status ok in any letter case. A reply that is not JSON
                    // throws in JObject.Parse and ends in the catch with the exception message.
                    if (result["status"]?.ToString()?.ToLowerInvariant() == "ok")
                    {
                        erfolg = true;
                        lizenzschluessel = result["lizenz"]?.ToString();
                    }
                    else
                    {
                        fehlertext = result["grund"]?.ToString() ?? "Unbekannter Fehler";
                    }
                }
            }
            catch (Exception ex)
            {
                fehlertext = "Fehler bei Registrierung: " + ex.Message;
            }

            // The record is written only when the server also returned a non-empty lizenz value,
            // and the stored status is aktiv, not that value. Exceptions from writing it, such as
            // a missing config file, reach the caller.
            if (erfolg && !string.IsNullOrWhiteSpace(lizenzschluessel))
            {
                string lizenzStatus = "aktiv";
                SpeichereLizenzInfo(email, ( lizenzStatus ));
            }

            // On success the error text is replaced by null.
            return (erfolg, erfolg ? null : fehlertext);
        }

        /// <summary>
        /// Prüft das Vorhandensein und die Gültigkeit der Lizenz serverseitig.
        /// </summary>
        public static async Task<LizenzErgebnis> PruefeLizenzAsync()
        {
            EmailKeyInfo info = LadeLizenzInfo();
            if (info == null)
                return new LizenzErgebnis
                {
                    IstGueltig = false,
                    Grund = "Keine Lizenzinformationen gefunden",
                    DialogModus = LizenzDialogModus.LizenzNichtGefunden
                };


            // Called outside the try below, so network or parse errors from the product lookup
            // propagate to the caller instead of becoming a Kommunikationsfehler result.
            int? produktId = await HoleProduktIdAsync();
            if (produktId == null)
            {
                return new LizenzErgebnis
                {
                    IstGueltig = false,
                    Grund = "Produkt nicht bekannt",
                    DialogModus = LizenzDialogModus.ProduktUnbekannt
                };
               
            }

            // Sends the hwid stored at registration, not a freshly computed one.
            var pruefdaten = new
            {
                email = info.Email,
                hwid = info.Hwid,
                produkt_id = produktId,
                api_key = API_KEY
            };

            try
            {
                string json = JsonConvert.SerializeObject(pruefdaten);
                using (HttpClient client = new HttpClient())
                using (StringContent content = new StringContent(json, Encoding.UTF8, "application/json"))
                {
                    HttpResponseMessage response = await client.PostAsync(API_URL, content);
                    string antwort = await response.Content.ReadAsStringAsync();

                    // A non-success HTTP status is reported before the body is parsed.
                    if (!response.IsSuccessStatusCode)
                    {
                        return new LizenzErgebnis
                        {
                            IstGueltig = false,
                            Grund = $"Serverfehler ({response.StatusCode})",
                            DialogModus = LizenzDialogModus.Kommunikationsfehler
                        };
                    }

                    JObject json_result = JObject.Parse(antwort);

                    if (json_result["status"]?.ToString()?.ToLowerInvariant() != "ok")
                    {
                        string grund = json_result["grund"]?.ToString() ?? "Unbekannter Fehler";

                        LizenzDialogModus dialogModus;
                        // Server reasons are matched ignoring case, and unknown reasons fall back
                        // to Kommunikationsfehler.
                        switch (grund.ToLowerInvariant())
                        {
                            case "abgelaufen":
                                dialogModus = LizenzDialogModus.LizenzAbgelaufen;
                                break;
                            case "nicht gefunden":
                                dialogModus = LizenzDialogModus.LizenzNichtGefunden;
                                break;
                            case "produkt nicht bekannt":
                                dialogModus = LizenzDialogModus.ProduktUnbekannt;
                                break;
                            case "kommunikationsfehler":
                                dialogModus = LizenzDialogModus.Kommunikationsfehler;
                                break;
                            default:
                                dialogModus = LizenzDialogModus.Kommunikationsfehler;
                                break;
                        }

                        return new LizenzErgebnis
                        {
                            IstGueltig = false,
                            Grund = grund,
                            DialogModus = dialogModus
                        };
                    }

                    string lizenzStatus = json_result["lizenz_status"]?.ToString();
                    // Only aktiv and test count as valid. Any other status, including a missing
                    // one, gives IstGueltig false with the Kommunikationsfehler mode.
                    bool istTest = ( lizenzStatus == "test" );
                    bool istGueltig = ( lizenzStatus == "aktiv" || istTest );

                    // ProduktName is filled from the reply's produkt_id field. GueltigBis uses
                    // culture-dependent DateTime.TryParse and stays null when the field is missing
                    // or cannot be parsed.
                    return new LizenzErgebnis
                    {
                        IstGueltig = istGueltig,
                        IstTestversion = istTest,
                        LizenzStatus = lizenzStatus,
                        Email = json_result["email"]?.ToString(),
                        ProduktName = json_result["produkt_id"]?.ToString(),
                        GueltigBis = DateTime.TryParse(json_result["gueltig_bis"]?.ToString(), out DateTime gueltigBis)
                                              ? gueltigBis
                                              : (DateTime?)null,
                        DialogModus = istGueltig ? ( istTest ? LizenzDialogModus.LizenzGueltigTestversion : LizenzDialogModus.LizenzGueltigVollversion )
                                        : LizenzDialogModus.Kommunikationsfehler
                    };
                }
            }
            catch (Exception ex)
            {
                return new LizenzErgebnis
                {
                    IstGueltig = false,
                    Grund = "Kommunikationsfehler: " + ex.Message,
                    DialogModus = LizenzDialogModus.Kommunikationsfehler
                };
            }
        }

        /// <summary>
        /// Prüft das Vorhandensein und die Gültigkeit der Lizenz serverseitig.
        /// </summary>
        public static Task<LizenzErgebnis> PruefeLizenzAsync(string email)
        {
            EmailKeyInfo info = LadeLizenzInfo();
            // The email match ignores case. On a mismatch, DialogModus keeps its default value,
            // unlike the other failure results.
            if (info == null || !string.Equals(info.Email, email, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(new LizenzErgebnis
                {
                    IstGueltig = false,
                    Grund = "Lizenz nicht gefunden oder E-Mail stimmt nicht überein"
                });
            }

            // The given email is not passed on; the server check reads the registry record again.
            return PruefeLizenzAsync();
        }
        public static EmailKeyInfo LadeLizenzInfo()
        {
            try
            {
                string produktName = Anwendung.GetAssemblyFileNameWithoutExtension();
                string schluesselPfad = RegistryPath + "\\" + produktName;

                RegistryKey key = Registry.CurrentUser.OpenSubKey(schluesselPfad);

                // No key means the product was never registered for this user.
                if (key == null)
                    return null;

                string verschluesselt = key.GetValue("LizenzDaten") as string;
                key.Close();

                if (string.IsNullOrWhiteSpace(verschluesselt))
                    return null;

                // Bad Base64, a missing config file or a wrong AES key all throw here and end in
                // the catch, so every failure returns null.
                byte[] gelesen = Convert.FromBase64String(verschluesselt);
                string entschluesselt = LadeFixeAesInstanz().Entschluesseln(gelesen);
                string[] teile = entschluesselt.Split('|');

                // Exactly four |-separated fields are required, matching SpeichereLizenzInfo. An
                // email containing | would split into five fields and be rejected.
                if (teile.Length != 4)
                    return null;

                return new EmailKeyInfo(teile[0], teile[1], teile[2], teile[3]);
            }
            catch
            {
                return null;
            }
        }

        public static void SpeichereLizenzInfo(string email, string status)
        {
            string hwid = Self.GetMacAddress() + " - " + Environment.MachineName;
            string produktName = Anwendung.GetAssemblyFileNameWithoutExtension();
            // The field order here must match the indexes read in LadeLizenzInfo.
            string inhalt = $"{email}|{produktName}|{hwid}|{status}";
            byte[] klartextBytes = LadeFixeAesInstanz().Verschluesseln(inhalt);
            string verschluesselt = Convert.ToBase64String(klartextBytes);

            string schluesselPfad = RegistryPath + "\\" + produktName;
            // CreateSubKey opens the key if it already exists, so a new registration overwrites
            // the previous LizenzDaten.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(schluesselPfad);
            key.SetValue("LizenzDaten", verschluesselt);
            key.Close();

        }

        public static async Task<int?> HoleProduktIdAsync()
        {
            string produktName = Anwendung.GetAssemblyFileNameWithoutExtension();

            using (HttpClient client = new HttpClient())
            {
                // Fetches the server's product list on every check and expects a JSON array of
                // objects with name and id.
                HttpResponseMessage response = await client.GetAsync(LizenzServerUrl + "/produkte_liste.php?key=" + API_KEY);
                if (!response.IsSuccessStatusCode) return null;

                string json = await response.Content.ReadAsStringAsync();
                Newtonsoft.Json.Linq.JArray produkte = Newtonsoft.Json.Linq.JArray.Parse(json);

                foreach (Newtonsoft.Json.Linq.JToken produkt in produkte)
                {
                    string name = produkt["name"]?.ToString();
                    // The first name match ignoring case wins. A match without an id returns 0,
                    // while no match or a failed request returns null.
                    if (name?.Equals(produktName, StringComparison.OrdinalIgnoreCase) == true)
                        return (int)( produkt["id"] ?? 0 );
                }
            }
            return null;
        }

        /// <summary>
        /// Immutable holder for the four decrypted fields of the local record.
        /// </summary>
        public class EmailKeyInfo
        {
            public string Email { get; }
            public string ProduktName { get; }
            public string Hwid { get; }
            public string Lizenzstatus { get; }

            public EmailKeyInfo(string email, string produkt, string hwid, string status)
            {
                Email = email;
                ProduktName = produkt;
                Hwid = hwid;
                Lizenzstatus = status;
            }
        }
    }
}
