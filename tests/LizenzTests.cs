/*
 * Tests OnlineLicenseManager against a license server stub, and the layout of LizenzDialogForm in
 * each dialog mode. Each test starts its own stub, named for product PribeNex, and the constructor
 * points LIZENZSERVER_URL at it after clearing the stored-license registry key. Dispose clears the
 * key again, removes the variable and stops the server, so every test begins with no stored
 * license. In the results asserted here, the stub refuses registrations and finds no licenses. The
 * dialog tests build a LizenzErgebnis directly, show the form and read private controls by name.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using MAIDetector;
using Microsoft.Win32;
using PribeNex;
using Xunit;

namespace Tests
{
    public class LizenzTests : IDisposable
    {
        private const string Schluessel = @"SOFTWARE\BelriFen_Lizenz";
        /// <summary>
        /// Field initializers run before the constructor body, so the server's port is already
        /// known there.
        /// </summary>
        private readonly Dienst server = new Dienst("stubs/lizenzserver.py {port} PribeNex");

        public LizenzTests()
        {
            // false means a missing key raises no error.
            Registry.CurrentUser.DeleteSubKeyTree(Schluessel, false);
            Environment.SetEnvironmentVariable("LIZENZSERVER_URL", $"http://127.0.0.1:{server.Port}");
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Schluessel, false);
            Environment.SetEnvironmentVariable("LIZENZSERVER_URL", null);
            server.Dispose();
        }

        [Fact]
        public async Task Registrierung_WirdVomServerAbgelehnt()
        {
            // The call returns a success flag and an error text.
            var (erfolg, fehlertext) = await OnlineLicenseManager.RegistriereNeueLizenzAsync("neu@beispiel.de");

            Assert.False(erfolg);
            Assert.Equal("Registrierung abgelehnt: dieser Lizenzserver vergibt keine Lizenzen.", fehlertext);
            // After a refused registration, nothing is stored.
            Assert.Null(OnlineLicenseManager.LadeLizenzInfo());
        }

        [Fact]
        public async Task PruefeLizenz_OhneGespeicherteLizenzFragtKeinenServer()
        {
            // Nothing listens on port 1, so this test can pass only if no request is sent when no
            // license is stored.
            Environment.SetEnvironmentVariable("LIZENZSERVER_URL", "http://127.0.0.1:1");

            var ergebnis = await OnlineLicenseManager.PruefeLizenzAsync();

            Assert.False(ergebnis.IstGueltig);
            Assert.Equal(LizenzDialogModus.LizenzNichtGefunden, ergebnis.DialogModus);
            Assert.Equal("Keine Lizenzinformationen gefunden", ergebnis.Grund);
        }

        [Fact]
        public async Task GespeicherteLizenz_WirdGelesenUndVomServerAbgelehnt()
        {
            // Stores e-mail and status; loading adds the product name and a hardware id made from
            // MAC address and machine name.
            OnlineLicenseManager.SpeichereLizenzInfo("kunde@beispiel.de", "test");

            var info = OnlineLicenseManager.LadeLizenzInfo();
            Assert.Equal("kunde@beispiel.de", info.Email);
            Assert.Equal("PribeNex", info.ProduktName);
            Assert.Equal(Self.GetMacAddress() + " - " + Environment.MachineName, info.Hwid);
            Assert.Equal("test", info.Lizenzstatus);

            var ergebnis = await OnlineLicenseManager.PruefeLizenzAsync();
            Assert.False(ergebnis.IstGueltig);
            // The server's reason is passed on verbatim, and the dialog mode asks for a new
            // license.
            Assert.Equal("nicht gefunden", ergebnis.Grund);
            Assert.Equal(LizenzDialogModus.LizenzNichtGefunden, ergebnis.DialogModus);

            // Checking with another address yields a different reason text from the plain server
            // lookup above.
            var fremd = await OnlineLicenseManager.PruefeLizenzAsync("andere@beispiel.de");
            Assert.False(fremd.IstGueltig);
            Assert.Equal("Lizenz nicht gefunden oder E-Mail stimmt nicht überein", fremd.Grund);
        }

        private static LizenzDialogForm ZeigeDialog(LizenzDialogModus modus, string grund = null)
        {
            // A fixed GueltigBis lets the trial-mode text be compared exactly.
            var dlg = new LizenzDialogForm(new LizenzErgebnis { DialogModus = modus, Grund = grund, GueltigBis = new DateTime(2030, 1, 31) });
            dlg.Show();
            Application.DoEvents();
            return dlg;
        }

        private static string Text(Form dlg, string name) => Dienst.Feld<Control>(dlg, name).Text;
        private static bool Sichtbar(Form dlg, string name) => Dienst.Feld<Control>(dlg, name).Visible;

        [Fact]
        public void Dialog_NichtGefunden_FragtNachEmailUndGibtSieGetrimmtZurueck()
        {
            // A using declaration disposes the dialog at the end of the method.
            using var dlg = ZeigeDialog(LizenzDialogModus.LizenzNichtGefunden);

            Assert.Equal("Es wurde keine Lizenz gefunden.\nBitte registriere dich.", Text(dlg, "txtNachricht"));
            Assert.Equal("Registrieren", Text(dlg, "btnOk"));
            Assert.True(Sichtbar(dlg, "btnAbbrechen") && Sichtbar(dlg, "txtEmail") && Sichtbar(dlg, "lblEmail"));
            Assert.False(Sichtbar(dlg, "btnWebseite"));

            // Surrounding spaces in the address are trimmed when OK is pressed.
            Dienst.Feld<TextBox>(dlg, "txtEmail").Text = "  kunde@beispiel.de ";
            Dienst.Feld<Button>(dlg, "btnOk").PerformClick();
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Equal("kunde@beispiel.de", dlg.EingegebeneEmail);
        }

        [Fact]
        public void Dialog_Testversion_ZeigtDatumUndKeinEmailFeld()
        {
            using var dlg = ZeigeDialog(LizenzDialogModus.LizenzGueltigTestversion);

            Assert.Equal("🧪 Testlizenz gültig bis " + new DateTime(2030, 1, 31).ToShortDateString(), Text(dlg, "txtNachricht"));
            Assert.Equal("Weiter", Text(dlg, "btnOk"));
            Assert.False(Sichtbar(dlg, "txtEmail") || Sichtbar(dlg, "btnAbbrechen") || Sichtbar(dlg, "btnWebseite"));

            // The e-mail box is hidden in this mode, so text typed into it is ignored and no
            // address is returned.
            Dienst.Feld<TextBox>(dlg, "txtEmail").Text = "versteckt@beispiel.de";
            Dienst.Feld<Button>(dlg, "btnOk").PerformClick();
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Null(dlg.EingegebeneEmail);
        }

        [Fact]
        public void Dialog_Abgelaufen_BietetBeendenWebseiteUndAbbrechen()
        {
            using var dlg = ZeigeDialog(LizenzDialogModus.LizenzAbgelaufen);

            Assert.Equal("Die Testlizenz ist abgelaufen.\nDu kannst die Webseite aufrufen.", Text(dlg, "txtNachricht"));
            Assert.Equal("Beenden", Text(dlg, "btnOk"));
            Assert.True(Sichtbar(dlg, "btnWebseite") && Sichtbar(dlg, "btnAbbrechen"));
            Assert.False(Sichtbar(dlg, "txtEmail"));

            // Cancel closes the dialog with DialogResult.Cancel.
            Dienst.Feld<Button>(dlg, "btnAbbrechen").PerformClick();
            Assert.Equal(DialogResult.Cancel, dlg.DialogResult);
        }

        [Fact]
        public void Dialog_FehlerZeigtGrund()
        {
            // For communication errors the given reason is shown verbatim.
            using (var dlg = ZeigeDialog(LizenzDialogModus.Kommunikationsfehler, "Serverfehler (InternalServerError)"))
            {
                Assert.Equal("Serverfehler (InternalServerError)", Text(dlg, "txtNachricht"));
                Assert.Equal("Schließen", Text(dlg, "btnOk"));
            }
            // Without a reason, a fixed fallback message is shown.
            using (var dlg = ZeigeDialog(LizenzDialogModus.Kommunikationsfehler))
                Assert.Equal("Kommunikationsfehler.", Text(dlg, "txtNachricht"));
            // An unknown product shows the reason with an "OK" button and no e-mail entry or
            // cancel button.
            using (var dlg = ZeigeDialog(LizenzDialogModus.ProduktUnbekannt, "Produkt nicht bekannt"))
            {
                Assert.Equal("Produkt nicht bekannt", Text(dlg, "txtNachricht"));
                Assert.Equal("OK", Text(dlg, "btnOk"));
                Assert.False(Sichtbar(dlg, "txtEmail") || Sichtbar(dlg, "btnAbbrechen"));
            }
        }
    }
}
