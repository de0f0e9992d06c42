/*
 * Gates the start of the main window behind an online licence check, blocking synchronously on
 * each asynchronous call. While the result is not a valid full or test licence, the licence dialog
 * is shown and the loop either ends the program or registers the entered address. After
 * registering, it stores the address locally and checks again. A valid test licence gets one more
 * informational dialog before Form1 starts with a test-mode flag.
 */
using PribeNex;
using System;
using System.Windows.Forms;

namespace MAIDetector
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            // This keeps WinForms from installing its synchronization context when the dialogs
            // create controls, so the later .Result calls on this thread do not run under that
            // context.
            WindowsFormsSynchronizationContext.AutoInstall = false;

            var ergebnis = OnlineLicenseManager.PruefeLizenzAsync().Result;

            // 🔁 Wiederhole bis gültige Lizenz oder gewünschtes Ende
            while (ergebnis.DialogModus != LizenzDialogModus.LizenzGueltigVollversion &&
                   ergebnis.DialogModus != LizenzDialogModus.LizenzGueltigTestversion)
            {
                // Disposed at the end of each pass, so every new result gets a freshly built
                // dialog.
                using var dlg = new LizenzDialogForm(ergebnis);
                var result = dlg.ShowDialog();

                // Abbrechen, closing the window and the website button all end the program here.
                if (result != DialogResult.OK || dlg.WebseiteOeffnen)
                {
                    Application.Exit();
                    return;
                }

                // Only LizenzNichtGefunden mode can deliver an address. OK in any other mode, or
                // OK with an empty field, falls through to the exit below.
                if (!string.IsNullOrWhiteSpace(dlg.EingegebeneEmail))
                {
                    var (erfolg, meldung) = OnlineLicenseManager.RegistriereNeueLizenzAsync(dlg.EingegebeneEmail).Result;

                    if (!erfolg)
                    {
                        MessageBox.Show("Registrierung fehlgeschlagen:\n\n" + meldung, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                        return;
                    }

                    // ✅ Erfolgreiche Registrierung: Lizenz lokal speichern
                    OnlineLicenseManager.SpeichereLizenzInfo(dlg.EingegebeneEmail, "test");

                    // 🔄 Lizenz erneut prüfen
                    ergebnis = OnlineLicenseManager.PruefeLizenzAsync().Result;
                    // The loop runs again with the fresh result, which either ends it or shows the
                    // dialog for the new mode.
                    continue;
                }

                Application.Exit();
                return;
            }

            // Zeige Hinweis zur Lizenznutzung im Testmodus
            if (ergebnis.DialogModus == LizenzDialogModus.LizenzGueltigTestversion)
            {
                using var dlg = new LizenzDialogForm(ergebnis);
                dlg.ShowDialog();
            }

            // The main window learns only whether it runs as a test version.
            Application.Run(new Form1(ergebnis.DialogModus == LizenzDialogModus.LizenzGueltigTestversion ));
        }
    }
}
