/*
 * Shows one licence check result as a modal message and reports the user's choice back to the
 * caller. The constructor only stores the result. The Load handler first resets every control to a
 * plain OK-only layout, then adjusts the message, button labels and visible controls per
 * DialogModus. After closing, the caller reads DialogResult together with EingegebeneEmail and
 * WebseiteOeffnen. OK with an address means a registration request, while the website button and
 * Abbrechen both close with Cancel.
 */
using System;
using System.Windows.Forms;
using PribeNex;

namespace MAIDetector
{
    public partial class LizenzDialogForm : Form
    {
        private readonly LizenzErgebnis _ergebnis;
        /// <summary>
        /// Stays null unless the dialog closes with OK while the address box is visible, which only
        /// the LizenzNichtGefunden mode allows. It then holds the trimmed input, which may be
        /// empty.
        /// </summary>
        public string EingegebeneEmail { get; private set; }
        /// <summary>
        /// Set as soon as the website button is clicked, even if opening the browser then fails.
        /// </summary>
        public bool WebseiteOeffnen { get; private set; }

        public LizenzDialogForm(LizenzErgebnis ergebnis)
        {
            InitializeComponent();

            _ergebnis           = ergebnis;
            EingegebeneEmail    = null;

            // The controls are filled in Load, after InitializeComponent has created them, not
            // directly in the constructor.
            Load += LizenzDialogForm_Load;
        }

        private void LizenzDialogForm_Load(object sender, EventArgs e)
        {
            // Defaults come first, so each case below only changes what differs from the OK-only
            // layout.
            lblTitel.Text = "Lizenzstatus";
            btnOk.Visible = true;
            btnOk.Text    = "OK";
            btnAbbrechen.Visible = false;
            btnWebseite.Visible  = false;
            txtEmail.Visible     = false;
            lblEmail.Visible     = false;

            switch (_ergebnis.DialogModus)
            {
                case LizenzDialogModus.LizenzGueltigVollversion:
                    txtNachricht.Text = "✅ Lizenz gültig – Vollversion";
                    btnOk.Text = "Weiter";
                    break;

                case LizenzDialogModus.LizenzGueltigTestversion:
                    // If GueltigBis is null, the null-conditional yields null and the message ends
                    // right after "bis ".
                    txtNachricht.Text = "🧪 Testlizenz gültig bis " + _ergebnis.GueltigBis?.ToShortDateString();
                    btnOk.Text = "Weiter";
                    break;

                case LizenzDialogModus.LizenzAbgelaufen:
                    txtNachricht.Text =
                        "Die Testlizenz ist abgelaufen.\n" +
                        "Du kannst die Webseite aufrufen.";
                    btnOk.Text = "Beenden";
                    btnWebseite.Visible = true;
                    btnAbbrechen.Visible = true;
                    break;

                // No stored licence leads to the registration form.
                case LizenzDialogModus.LizenzNichtGefunden:
                    // This is the only mode that shows the address field, and that visibility is
                    // what makes btnOk_Click record an address.
                    txtNachricht.Text = "Es wurde keine Lizenz gefunden.\nBitte registriere dich.";
                    btnOk.Text = "Registrieren";
                    btnAbbrechen.Visible = true;
                    txtEmail.Visible = true;
                    lblEmail.Visible = true;
                    break;

                case LizenzDialogModus.RegistrierungErfolgreich:
                    txtNachricht.Text = "✅ Registrierung war erfolgreich.";
                    btnOk.Text = "OK";
                    break;

                case LizenzDialogModus.RegistrierungFehlgeschlagen:
                    txtNachricht.Text = "❌ Registrierung fehlgeschlagen.";
                    btnOk.Text = "OK";
                    break;

                case LizenzDialogModus.Kommunikationsfehler:
                    // A supplied Grund takes precedence over the generic text.
                    txtNachricht.Text = (_ergebnis.Grund is not null) ? _ergebnis.Grund : "Kommunikationsfehler.";
                    btnOk.Text = "Schließen";
                    break;

                default:
                    // Unlisted modes keep the "OK" button label from the reset above.
                    txtNachricht.Text = (_ergebnis.Grund is not null)
                        ? _ergebnis.Grund
                        : "Unbekannter Lizenzstatus";
                    break;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Reading the box only when it is visible keeps EingegebeneEmail null in every other
            // mode.
            if (txtEmail.Visible)
                EingegebeneEmail = txtEmail.Text.Trim();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnAbbrechen_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnWebseite_Click(object sender, EventArgs e)
        {
            WebseiteOeffnen = true;
            try
            {
                // UseShellExecute hands the address to the system's default handler instead of
                // treating it as a program to run.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.produkt-webseite.example")
                {
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Öffnen der Webseite:\n" + ex.Message,
                    "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Cancel is set after the attempt whether or not the browser opened.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
