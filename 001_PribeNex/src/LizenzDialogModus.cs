namespace PribeNex
{
    // --- Ergänzungen für LizenzDialog ---

    /// <summary>
    /// Enum zur Steuerung des Dialogmodus in der LizenzDialog-Klasse.
    /// </summary>
    public enum LizenzDialogModus
    {
        /// <summary>
        /// Lizenz vollständig gültig (Unbegrenzte Lizenz)
        /// </summary>
        LizenzGueltigVollversion,

        /// <summary>
        /// Lizenz gültig als Testversion
        /// </summary>
        LizenzGueltigTestversion,

        /// <summary>
        /// Lizenz existiert, aber ist abgelaufen
        /// </summary>
        LizenzAbgelaufen,

        /// <summary>
        /// Keine Lizenzdatei oder kein Lizenzcode vorhanden
        /// </summary>
        LizenzNichtGefunden,

        /// <summary>
        /// Registrierung erfolgreich abgeschlossen
        /// </summary>
        RegistrierungErfolgreich,

        /// <summary>
        /// Registrierung fehlgeschlagen
        /// </summary>
        RegistrierungFehlgeschlagen,

        /// <summary>
        /// Produkt unbekannt oder nicht unterstützt
        /// </summary>
        ProduktUnbekannt,

        /// <summary>
        /// Die Registrierung konnte wegen eines Kommunikationsfehlers nicht durchgeführt werden.
        /// </summary>
        Kommunikationsfehler
    }
}
