using System;

namespace PribeNex
{
    /// <summary>
    /// Outcome of an online license check. On failure Grund holds the reason.
    /// </summary>
    public class LizenzErgebnis
    {
        // Ist die Lizenz gültig?
        public bool IstGueltig { get; set; }

        // Ist es eine Testlizenz? (Für den Dialog wichtig)
        public bool IstTestversion { get; set; }

        // Der Status vom Lizenzserver ("aktiv", "test", ...)
        public string LizenzStatus { get; set; }

        // Bis wann ist die Lizenz gültig?
        public DateTime? GueltigBis { get; set; }

        // Produkt laut Lizenzserver
        public string ProduktName { get; set; }

        // E-Mail-Adresse des Inhabers (optional)
        public string Email { get; set; }

        // Fehlergrund, wenn IstGueltig false ist
        public string Grund { get; set; }

        /// <summary>
        /// Selects the dialog the caller shows, and is also set on success.
        /// </summary>
        public LizenzDialogModus DialogModus { get; set; }
    }
}
