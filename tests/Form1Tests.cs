/*
 * UI tests for Form1 covering the result list, the criterion filter with its adjusted value,
 * tooltips, humanising, the input placeholder, the trial character limit and clipboard input. Each
 * test gets a visible form built in de-DE culture and reaches private controls by field name
 * through Dienst.Feld. Buttons are pressed with PerformClick and Application.DoEvents then pumps
 * the message loop, so handlers and focus changes have run before the asserts. Dispose closes the
 * form and restores the previous culture.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MAIDetector;
using Xunit;

namespace Tests
{
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Must match the placeholder text exactly, since the tests compare the input box against
        /// it.
        /// </summary>
        private const string Platzhalter = "📋 Text hier einfügen oder auf 'Aus Zwischenablage' klicken...";
        private const string Beispiel = "Dies legt nahe, dass es klappt.";
        private readonly CultureInfo kultur = Thread.CurrentThread.CurrentCulture;
        private readonly Form1 form;

        public Form1Tests()
        {
            // Set before the form is built, so percentages are formatted with a decimal comma, as
            // in "32,5%".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            form = Zeige(false);
        }

        public void Dispose()
        {
            form.Dispose();
            Thread.CurrentThread.CurrentCulture = kultur;
        }

        /// <summary>
        /// Showing the form and pumping messages lets its startup handlers run before any control
        /// is read; true makes a trial-version form.
        /// </summary>
        private static Form1 Zeige(bool testversion)
        {
            var f = new Form1(testversion);
            f.Show();
            Application.DoEvents();
            return f;
        }

        private T Feld<T>(string name) => Dienst.Feld<T>(form, name);
        private TextBox Eingabe => Feld<TextBox>("txtInput");
        private ListBox Liste => Feld<ListBox>("lstErgebnisse");
        /// <summary>
        /// The checkboxes are taken in the panel's control order, which the tests compare with the
        /// criterion order.
        /// </summary>
        private CheckBox[] Kriterien => Feld<Panel>("pnlKriterienFilter").Controls.OfType<CheckBox>().ToArray();

        private void Klicke(string button)
        {
            Feld<Button>(button).PerformClick();
            Application.DoEvents();
        }

        private string TooltipUeber(int index)
        {
            // A point 5 pixels inside the item rectangle lands on that item.
            var mitte = Liste.GetItemRectangle(index).Location + new Size(5, 5);
            // Calls the private mouse-move handler directly with a built event, since no real
            // mouse moves in a test.
            Dienst.Rufe(form, "lstErgebnisse_MouseMove", Liste, new MouseEventArgs(MouseButtons.None, 0, mitte.X, mitte.Y, 0));
            return Feld<ToolTip>("listToolTip").GetToolTip(Liste);
        }

        [Fact]
        public void Analyse_ListetGesamtwertUndJedesKriteriumMitHaken()
        {
            Eingabe.Text = Beispiel;
            Klicke("btnAnalysieren");

            // The last list line says "Selbstbezug-Kriterium", while the matching checkbox is
            // labelled "Menschliche Selbstbezüge".
            Assert.Equal(new[]
            {
                "KI-Verdacht insgesamt: 32,5%",
                "→ KI-Verdacht (GPT-Phrasen): 100%",
                "→ KI-Verdacht (Satzlängen-Konsistenz): 0%",
                "→ KI-Verdacht (Wortvielfalt): 0%",
                "→ KI-Verdacht (Unsichtbare Zeichen): 0%",
                "→ KI-Verdacht (Selbstbezug-Kriterium): 50%"
            }, Liste.Items.Cast<string>());
            Assert.Equal(new[] { "GPT-Phrasen", "Satzlängen-Konsistenz", "Wortvielfalt", "Unsichtbare Zeichen", "Menschliche Selbstbezüge" },
                         Kriterien.Select(cb => cb.Text));
            Assert.All(Kriterien, cb => Assert.True(cb.Checked));
            // With every box checked, the adjusted value equals the overall total.
            Assert.Equal("KI-Verdacht (angepasst): 32,5%", Feld<Label>("lblAngepassterWert").Text);
        }

        [Fact]
        public void Filter_GewichtetNurAngehakteKriterien()
        {
            Eingabe.Text = Beispiel;
            Klicke("btnAnalysieren");
            var label = Feld<Label>("lblAngepassterWert");

            // Unchecking recalculates at once; the remaining weights add up to 0.75, and 7.5 /
            // 0.75 gives 10.
            Kriterien.Single(cb => cb.Text == "GPT-Phrasen").Checked = false;
            // 50 × 0.15 / (0.20 + 0.10 + 0.30 + 0.15)
            Assert.Equal("KI-Verdacht (angepasst): 10%", label.Text);

            foreach (var cb in Kriterien) cb.Checked = false;
            // With every box unchecked, a message replaces the percentage.
            Assert.Equal("Kein Kriterium ausgewählt.", label.Text);

            // Der Platzhalter ist kein Text: ein Haken rechnet nichts neu
            Klicke("btnClearInput");
            Kriterien.Single(cb => cb.Text == "GPT-Phrasen").Checked = true;
            Assert.Equal("Kein Kriterium ausgewählt.", label.Text);
        }

        [Fact]
        public void Tooltip_NenntKriteriumBeschreibungUndEinschaetzung()
        {
            Eingabe.Text = Beispiel;
            Klicke("btnHumanisieren");
            // A status line from humanising carries no tooltip; only analysis lines do.
            Assert.Equal("", TooltipUeber(0));

            Klicke("btnAnalysieren");
            Assert.Equal("GPT-Phrasen\n\nTypische Floskeln, wie sie von GPT-Texten bekannt sind.\nDefinitiv bei 100\u202F%.", TooltipUeber(1));
            Assert.Equal("KI-Verdacht insgesamt\n\nGesamtergebnis aller Kriterien, gewichtet nach Relevanz.\nFraglich bei 32,5\u202F%.", TooltipUeber(0));
        }

        [Fact]
        public void Humanisieren_ErsetztPhrasenEntferntZeichenUndUebernimmt()
        {
            // The input mixes a listed phrase, a zero-width space, a bare \n and two no-break
            // spaces.
            Eingabe.Text = "Im Endeffekt ist das gut.\u200B\nZweite\u00A0\u00A0Zeile.";
            Klicke("btnHumanisieren");

            var ausgabe = Feld<TextBox>("txtHumanized");
            // The phrase is replaced, the zero-width space removed, the bare \n turned into a
            // blank line and the no-break spaces collapsed to one space.
            string erwartet = "Letztlich ist das gut." + Environment.NewLine + Environment.NewLine + "Zweite Zeile.";
            Assert.Equal(erwartet, ausgabe.Text);
            Assert.Equal("Text wurde humanisiert und in das untere Feld übertragen.", Liste.Items[Liste.Items.Count - 1]);

            // Taking the text over copies it into the input box and adds a status line.
            Klicke("btnHumanizedÜbernehmen");
            Assert.Equal(erwartet, Eingabe.Text);
            Assert.Equal("Humanisierter Text wurde in das Eingabefeld übernommen.", Liste.Items[Liste.Items.Count - 1]);

            Klicke("btnClearHumanized");
            Assert.Equal("", ausgabe.Text);
            Klicke("btnClearInput");
            // Clearing the input restores the placeholder in gray.
            Assert.Equal(Platzhalter, Eingabe.Text);
            Assert.Equal(Color.Gray, Eingabe.ForeColor);
        }

        [Fact]
        public void Platzhalter_VerschwindetBeimFokusUndKommtLeerZurueck()
        {
            Assert.Equal(Platzhalter, Eingabe.Text);

            // Focus only moves inside an active window, so the form is activated first.
            form.Activate();
            Eingabe.Focus();
            Application.DoEvents();
            // Entering the box removes the placeholder and switches to black text.
            Assert.Equal("", Eingabe.Text);
            Assert.Equal(Color.Black, Eingabe.ForeColor);

            // Leaving the box while it is empty brings the placeholder back.
            Feld<TextBox>("txtHumanized").Focus();
            Application.DoEvents();
            Assert.Equal(Platzhalter, Eingabe.Text);
            Assert.Equal(Color.Gray, Eingabe.ForeColor);
        }

        [Fact]
        public void Testversion_SperrtUeberFuenftausendZeichen()
        {
            // A separate trial-mode form; using disposes it, while the normal form from the
            // constructor stays open.
            using (var test = Zeige(true))
            {
                var eingabe = Dienst.Feld<TextBox>(test, "txtInput");
                var zaehler = Dienst.Feld<Label>(test, "lblZeichenzähler");

                // Exactly 5000 characters are still allowed.
                eingabe.Text = new string('a', 5000);
                Assert.True(Dienst.Feld<Button>(test, "btnAnalysieren").Enabled);
                Assert.Equal(Color.Black, zaehler.ForeColor);

                // One character more disables both buttons and turns the counter red.
                eingabe.Text = new string('a', 5001);
                Assert.False(Dienst.Feld<Button>(test, "btnAnalysieren").Enabled);
                Assert.False(Dienst.Feld<Button>(test, "btnHumanisieren").Enabled);
                Assert.Equal("5001 / 5000 Zeichen", zaehler.Text);
                Assert.Equal(Color.Red, zaehler.ForeColor);
            }

            // The full version has no such limit.
            Eingabe.Text = new string('a', 5001);
            Assert.True(Feld<Button>("btnAnalysieren").Enabled && Feld<Button>("btnHumanisieren").Enabled);
        }

        [Fact]
        public void Testversion_LeereEingabeZaehltNullUndWirdNichtAnalysiert()
        {
            using (var test = Zeige(true))
            {
                Dienst.Feld<TextBox>(test, "txtInput").Text = Beispiel;
                // After clearing, the input holds the placeholder, yet the counter shows 0, so the
                // placeholder is not counted.
                Dienst.Feld<Button>(test, "btnClearInput").PerformClick();
                Assert.Equal("0 / 5000 Zeichen", Dienst.Feld<Label>(test, "lblZeichenzähler").Text);

                string hinweis = null;
                // A Windows Forms timer ticks on the UI thread, including inside the message box's
                // modal loop, so it can close the box while PerformClick blocks.
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    // Closes the message box, which runs its own modal loop.
                    timer.Tick += (s, e) =>
                    {
                        // Every open form other than the two test forms is taken to be the message
                        // box.
                        foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != test && f != form).ToList())
                        {
                            hinweis = box.Text;
                            box.Close();
                        }
                    };
                    timer.Start();
                    Dienst.Feld<Button>(test, "btnAnalysieren").PerformClick();
                }
                Assert.Equal("Hinweis", hinweis);
                // The empty input was refused, so no result was listed.
                Assert.Empty(Dienst.Feld<ListBox>(test, "lstErgebnisse").Items);
            }
        }

        [Fact]
        public void Zwischenablage_FuegtTextEin()
        {
            Clipboard.SetText("Ein Text aus der Zwischenablage.");
            // The button pastes clipboard text into the input and reports it in the list.
            Klicke("btnClipboardEinfügen");

            Assert.Equal("Ein Text aus der Zwischenablage.", Eingabe.Text);
            Assert.Equal("Text aus Zwischenablage eingefügt.", Liste.Items[Liste.Items.Count - 1]);
        }
    }
}
