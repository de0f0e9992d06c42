/*
 * A Windows Forms window for checking text, with a trial mode that caps input at ZeichenLimit
 * characters. Analysing passes the input text to KIAnalyseManager.BewerteText, which returns an
 * overall percentage and per-criterion percentages; these are listed and one checkbox is built per
 * criterion. Ticking or unticking a checkbox re-runs the analysis and recomputes a weighted
 * average over the ticked criteria. Humanising applies the phrase replacements from
 * GptPhrasenKriterium and strips WasserzeichenKriterium characters. The platzhalterAktiv flag is
 * shared by every handler, so the gray hint text is never treated as real input.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using PribeNex;
using System.Drawing;
using System.ComponentModel;
using System.Net.Mail;
using System.Collections.Generic;
using System.Linq;

namespace MAIDetector
{
    public class Form1 : Form
    {
        /// <summary>
        /// Shared by the analysis, the checkbox recomputation, the tooltip descriptions and the
        /// weight lookup.
        /// </summary>
        private readonly KIAnalyseManager analyseManager = new KIAnalyseManager();
        private readonly ToolTip listToolTip = new ToolTip();
        /// <summary>
        /// Index of the last list item whose tooltip was set. The value -1 means none, so the next
        /// hover over any item sets a tooltip again.
        /// </summary>
        private int letzterIndex = -1;
        /// <summary>
        /// True while the gray hint text fills txtInput. Handlers that read the input check this
        /// flag first, so the hint is never analysed or counted.
        /// </summary>
        private bool platzhalterAktiv = true;
        private bool testversion;
        private const int ZeichenLimit = 5000;
        /// <summary>
        /// testversion must be set before the counter is set up, because
        /// ZeichenzählerInitialisierenUndPlatzieren returns early unless it is true.
        /// </summary>
        public Form1(bool istTestversion)
        {
            InitializeComponent();
            this.testversion = istTestversion;

            // Platzhalter setzen
            txtInput.Text = "📋 Text hier einfügen oder auf 'Aus Zwischenablage' klicken...";
            txtInput.ForeColor = Color.Gray;

            ZeichenzählerInitialisierenUndPlatzieren();

            // The counter sits over the input box in form coordinates, so it must be placed again
            // whenever the window size changes.
            this.Resize += (s, e) => PositioniereZeichenzähler();
            this.Shown += (s, e) =>
            {
                PositioniereZeichenzähler();
                // Focus goes to the output box at startup, so the input box does not get focus and
                // clear the hint before the user clicks it.
                txtHumanized.Focus();
            };

            // GotFocus für Platzhalter
            txtInput.GotFocus += txtInput_GotFocus;
            txtInput.LostFocus += txtInput_LostFocus;
        }

        private void txtInput_GotFocus(object sender, EventArgs e)
        {
            // The box is cleared only while the hint is shown, so focusing a box that already
            // holds real text leaves it unchanged.
            if (platzhalterAktiv)
            {
                txtInput.Clear();
                txtInput.ForeColor = Color.Black;
                platzhalterAktiv = false;
            }
        }

        private void txtInput_LostFocus(object sender, EventArgs e)
        {
            // Whitespace-only content counts as empty, so the hint returns and the counter falls
            // back to 0.
            if (string.IsNullOrWhiteSpace(txtInput.Text))
            {
                platzhalterAktiv = true;
                txtInput.ForeColor = Color.Gray;
                txtInput.Text = "📋 Text hier einfügen oder auf 'Aus Zwischenablage' klicken...";
            }
        }

        private void ZeichenzählerInitialisierenUndPlatzieren()
        {
            // In the full version the counter label is never styled or added to the form.
            if (!testversion) return;

            lblZeichenzähler.Font = new System.Drawing.Font("Segoe UI", 10, System.Drawing.FontStyle.Bold);
            lblZeichenzähler.AutoSize = true;
            lblZeichenzähler.BackColor = System.Drawing.Color.White;
            lblZeichenzähler.ForeColor = System.Drawing.Color.Black;
            lblZeichenzähler.Text = $"0 / {ZeichenLimit} Zeichen";

            PositioniereZeichenzähler();

            this.Controls.Add(lblZeichenzähler);
            lblZeichenzähler.BringToFront();
        }

        private void PositioniereZeichenzähler()
        {
            if (!lblZeichenzähler.Visible) return;

            int rechterAbstand = 50;
            int topAbstand = 5;

            // Subtracting the form's client origin from the box's screen origin turns the box's
            // left edge into form coordinates. Example: box at screen x 103, client origin 100,
            // width 491, label width 120 gives 3 + 491 − 120 − 50 = 324.
            int x = txtInput.PointToScreen(System.Drawing.Point.Empty).X - this.PointToScreen(System.Drawing.Point.Empty).X + txtInput.Width - lblZeichenzähler.PreferredWidth - rechterAbstand;
            int y = txtInput.Top + topAbstand;

            lblZeichenzähler.Location = new System.Drawing.Point(x, y);
        }

        private void ZeigeTestversionsWarnung(int aktuelleZeichen)
        {
            MessageBox.Show(
                $"In der Testversion sind maximal {ZeichenLimit} Zeichen erlaubt.\n" +
                $"Es wurden aber {aktuelleZeichen} Zeichen erkannt.\n\n" +
                $"Der vollständige Text wird eingefügt, aber muss anschließend manuell gekürzt werden.",
                "Zeichenlimit überschritten",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        /// <summary>
        /// Over-limit clipboard text is still inserted after the warning. TextChanged then disables
        /// Analysieren and Humanisieren until the user shortens the text.
        /// </summary>
        private void btnClipboardEinfügen_Click(object sender, EventArgs e)
        {
            string clipboardText = Clipboard.GetText();

            if (testversion && clipboardText.Length > ZeichenLimit)
            {
                ZeigeTestversionsWarnung(clipboardText.Length);
                txtInput.Text = clipboardText;
                lstErgebnisse.Items.Add("Testversion: Vollständiger Text eingefügt, bitte auf max. Zeichenzahl kürzen.");
            }
            else
            {
                txtInput.Text = clipboardText;
                lstErgebnisse.Items.Add("Text aus Zwischenablage eingefügt.");
            }
            AktualisiereZeichenzähler();
        }

        /// <summary>
        /// Setting the hint text also raises this event, and the comparison with the hint keeps it
        /// gray. Text set from code (clipboard, Übernehmen) clears the flag here even though the
        /// box never got focus.
        /// </summary>
        private void TxtInput_TextChanged(object sender, EventArgs e)
        {
            // Platzhalter ausblenden sobald echter Text eingegeben wird
            if (!string.IsNullOrWhiteSpace(txtInput.Text) && platzhalterAktiv && txtInput.Text != "📋 Text hier einfügen oder auf 'Aus Zwischenablage' klicken...")
            {
                platzhalterAktiv = false;
                txtInput.ForeColor = Color.Black;
            }
            
            AktualisiereZeichenzähler();
            // At exactly 5000 characters both buttons stay enabled; at 5001 they are disabled. In
            // the full version they are always enabled.
            btnAnalysieren.Enabled = !testversion || txtInput.Text.Length <= ZeichenLimit;
            btnHumanisieren.Enabled = !testversion || txtInput.Text.Length <= ZeichenLimit;
        }

        private void btnHumanizedÜbernehmen_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtHumanized.Text))
            {
                MessageBox.Show("Kein humanisierter Text vorhanden.\nBitte zuerst den Text humanisieren.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // This assignment goes through TextChanged, which leaves placeholder mode and updates
            // the counter.
            txtInput.Text = txtHumanized.Text;
            lstErgebnisse.Items.Add("Humanisierter Text wurde in das Eingabefeld übernommen.");
        }

        private void ErzeugeKriterienCheckboxen(Dictionary<string, double> alleErgebnisse)
        {
            // The old boxes are disposed before Clear, because Clear only removes them from the
            // panel.
            foreach (var alteBox in pnlKriterienFilter.Controls.OfType<CheckBox>().ToList())
                alteBox.Dispose();
            pnlKriterienFilter.Controls.Clear();

            // Wie viele Spalten Checkboxen sollen pro Zeile sein?
            int maxSpaltenProZeile = 6;
            int checkboxBreite = 240;
            int checkboxHoehe = 28;
            int linkerAbstand = 10;
            int oberenAbstand = 10;

            int index = 0;
            foreach (var kv in alleErgebnisse)
            {
                // The overall value gets no checkbox and does not advance index, so the grid has
                // no gap.
                if (kv.Key == "KI-Verdacht insgesamt") continue;

                var cb = new CheckBox
                {
                    Text = kv.Key,
                    Checked = true,
                    AutoSize = true,
                    Tag = kv.Key
                };

                // Six boxes per row, filled row by row. Example: index 7 gives column 1 and row 1,
                // so Left = 10 + 240 = 250 and Top = 10 + 28 = 38.
                int spalte = index % maxSpaltenProZeile;
                int zeile = index / maxSpaltenProZeile;

                cb.Left = linkerAbstand + spalte * checkboxBreite;
                cb.Top = oberenAbstand + zeile * checkboxHoehe;

                // Each box's Tag holds the criterion key, which BerechneAngepasstenWert reads back
                // to pick the ticked criteria.
                cb.CheckedChanged += CheckboxGeändert;
                pnlKriterienFilter.Controls.Add(cb);

                index++;
            }
        }

        private void CheckboxGeändert(object sender, EventArgs e)
        {
            // Erneute Berechnung aller Kriterien anstoßen, wenn ein Kriterium angehakt wird
            if (platzhalterAktiv || txtInput.Text.Length < 10)
                return;

            string input = txtInput.Text;

            // The full analysis is run again instead of reusing the earlier results. Only the
            // adjusted label changes; the result list is left as it was.
            var alleErgebnisse = analyseManager.BewerteText(input, testversion).Einzelbewertungen; // Testversion true/false je nach Betriebsmodus

            // Gewichtungen + Angepassten Wert neu berechnen
            BerechneAngepasstenWert(input, alleErgebnisse);
        }

        private void btnAnalysieren_Click(object sender, EventArgs e)
        {
            if (testversion)
            {
                if (txtInput.Text.Length > ZeichenLimit)
                {
                    MessageBox.Show(
                        $"Der Text überschreitet die maximal erlaubten {ZeichenLimit} Zeichen in der Testversion.\n" +
                        $"Bitte kürze den Text vor der Analyse.",
                        "Zeichenlimit überschritten",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning
                    );
                    return;
                }
            }

            // Clearing the list invalidates the hovered index, so the tooltip and letzterIndex are
            // reset together.
            lstErgebnisse.Items.Clear();
            listToolTip.SetToolTip(lstErgebnisse, null);
            letzterIndex = -1;
            string input = platzhalterAktiv ? "" : txtInput.Text;

            if (string.IsNullOrWhiteSpace(input))
            {
                MessageBox.Show("Es befindet sich kein Text im Eingabefeld.\nBitte zuerst Text einfügen oder eingeben.",
                                "Hinweis",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }

            var (gesamtVerdacht, alleErgebnisse) = analyseManager.BewerteText(input, testversion);

            lstErgebnisse.Items.Add($"KI-Verdacht insgesamt: {gesamtVerdacht}%");

            foreach (var kv in alleErgebnisse)
            {
                // The five known keys get "KI-Verdacht (...)" labels. kriteriumsMap in
                // lstErgebnisse_MouseMove maps these back, so a label changed here must be changed
                // there too.
                string ausgabetext = kv.Key switch
                {
                    "GPT-Phrasen"               => $"→ KI-Verdacht (GPT-Phrasen): {kv.Value}%",
                    "Satzlängen-Konsistenz"     => $"→ KI-Verdacht (Satzlängen-Konsistenz): {kv.Value}%",
                    "Wortvielfalt"              => $"→ KI-Verdacht (Wortvielfalt): {kv.Value}%",
                    "Unsichtbare Zeichen"       => $"→ KI-Verdacht (Unsichtbare Zeichen): {kv.Value}%",
                    "Menschliche Selbstbezüge"  => $"→ KI-Verdacht (Selbstbezug-Kriterium): {kv.Value}%",
                    _                           => $"→ {kv.Key}: {kv.Value}%"
                };
                lstErgebnisse.Items.Add(ausgabetext);
            }

            // The checkboxes must exist before the call below, because that call reads the ticked
            // boxes, not the dictionary keys.
            ErzeugeKriterienCheckboxen(alleErgebnisse);

            BerechneAngepasstenWert(input, alleErgebnisse);
        }

        private void AktualisiereZeichenzähler()
        {
            if (!testversion)
                return;

            // The hint text counts as 0 characters. The label turns red only above the limit, so
            // 5000 stays black.
            int aktuelleZeichen = platzhalterAktiv ? 0 : txtInput.Text.Length;
            lblZeichenzähler.Text = $"{aktuelleZeichen} / {ZeichenLimit} Zeichen";

            if (aktuelleZeichen > ZeichenLimit)
                lblZeichenzähler.ForeColor = System.Drawing.Color.Red;
            else
                lblZeichenzähler.ForeColor = System.Drawing.Color.Black;
        }

        private void BerechneAngepasstenWert(string text, Dictionary<string, double> alleErgebnisse)
        {
            // Only ticked boxes count. Their Tag values are the dictionary keys that
            // ErzeugeKriterienCheckboxen set.
            var aktiveKriterien = pnlKriterienFilter.Controls
                .OfType<CheckBox>()
                .Where(cb => cb.Checked)
                .Select(cb => cb.Tag.ToString())
                .ToList();

            if (aktiveKriterien.Count == 0)
            {
                lblAngepassterWert.Text = "Kein Kriterium ausgewählt.";
                return;
            }

            double summe = 0;
            double summeGewicht = 0;

            foreach (var kriterium in aktiveKriterien)
            {
                // A ticked criterion missing from the results counts as 0 if it has a weight. A
                // criterion with no weight is skipped entirely and does not dilute the average.
                double wert = alleErgebnisse.TryGetValue(kriterium, out double v) ? v : 0;

                if (analyseManager.gewichtungen.TryGetValue(kriterium, out double gewicht))
                {
                    summe += wert * gewicht;
                    summeGewicht += gewicht;
                }
            }

            if (summeGewicht > 0)
            {
                // Weighted mean over the ticked criteria. Example: values 80 and 20 with weights 3
                // and 1 give (240 + 20) / 4 = 65%.
                double angepasst = summe / summeGewicht;
                lblAngepassterWert.Text = $"KI-Verdacht (angepasst): {angepasst:0.##}%";
            }
            else
            {
                lblAngepassterWert.Text = "Kriterien haben kein Gewicht.";
            }
        }

        private void btnHumanisieren_Click(object sender, EventArgs e)
        {
            string input = txtInput.Text;

            // Platzhalter-Text erkennen und Abbruch
            if (string.IsNullOrWhiteSpace(input) || input == "📋 Text hier einfügen oder auf 'Aus Zwischenablage' klicken...")
            {
                MessageBox.Show("Kein Text zum Humanisieren vorhanden.",
                                "Hinweis",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }

            // The cleanup runs before the replacements and again after them, so the replacements
            // see collapsed spacing and their output is normalised again.
            string bereinigt = EntferneUnsichtbareZeichen(input);
            string humanisierterText = HumanisiereText(bereinigt);
            txtHumanized.Text = humanisierterText;
            lstErgebnisse.Items.Add("Text wurde humanisiert und in das untere Feld übertragen.");
        }

        private string HumanisiereText(string input)
        {
            string text = input;

            // Ersetzungen aus dem zentralen HumanisierungsKriterium anwenden
            foreach (var kv in GptPhrasenKriterium.Ersetzungen)
            {
                // Regex.Escape makes each key match literally, and IgnoreCase matches any casing.
                // Keys are applied in dictionary order, so a later key also sees text produced by
                // an earlier replacement.
                text = Regex.Replace(text, Regex.Escape(kv.Key), kv.Value, RegexOptions.IgnoreCase);
            }

            // Abschließend unsichtbare Zeichen entfernen
            return EntferneUnsichtbareZeichen(text);
        }

        /// <summary>
        /// This only warns: e.Handled is not set, so the paste still goes ahead and TextChanged
        /// applies the button lock afterwards.
        /// </summary>
        private void TxtInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Wenn Strg+V gedrückt wird und das Limit geprüft werden soll
            if (e.Control && e.KeyCode == Keys.V && testversion)
            {
                string clipboardText = Clipboard.GetText();
                if (!string.IsNullOrEmpty(clipboardText) && clipboardText.Length > ZeichenLimit)
                {
                    ZeigeTestversionsWarnung(clipboardText.Length);
                }
            }
        }
        private string EntferneUnsichtbareZeichen(string text)
        {
            // Each listed character becomes a space, not an empty string, so two words it joined
            // stay apart. The run-collapsing below then removes the extra spaces.
            foreach (char c in WasserzeichenKriterium.kritischeZeichen)
            {
                text = text.Replace(c.ToString(), " ");
            }

            // Empty lines are dropped and each remaining line is joined with a blank line.
            // Example: "Hallo   Welt\n\nZweite" becomes "Hallo Welt", a blank line, "Zweite". A
            // line holding only spaces survives the split but becomes empty after Trim.
            var zeilen = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < zeilen.Length; i++)
            {
                zeilen[i] = Regex.Replace(zeilen[i], "\\s{2,}", " ").Trim();
            }

            return string.Join(Environment.NewLine + Environment.NewLine, zeilen);
        }

        private double ExtrahiereProzentwert(string text)
        {
            // Reads the first number followed by % with a comma or dot decimal, as the current
            // culture wrote it. Returns -1 when no percentage is found.
            var match = Regex.Match(text, @"([0-9]+[,.][0-9]+|[0-9]+)%");
            // Only the first match is used. Example: "KI-Verdacht insgesamt: 72,5%" yields "72,5",
            // then "72.5", then 72.5.
            if (match.Success)
                if (double.TryParse(match.Value.Replace("%", "").Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double wert))
                    return wert;
            return -1;
        }

        private void BtnClearInput_Click(object sender, EventArgs e)
        {
            // Platzhalter wiederherstellen
            platzhalterAktiv = true;
            // The hint is restored directly, without waiting for a focus change; the TextChanged
            // this raises sets the counter to 0.
            txtInput.ForeColor = Color.Gray;
            txtInput.Text = "📋 Text hier einfügen oder auf 'Aus Zwischenablage' klicken...";
        }

        private void BtnClearHumanized_Click(object sender, EventArgs e)
        {
            txtHumanized.Clear();
        }

        private void lstErgebnisse_MouseMove(object sender, MouseEventArgs e)
        {
            int index = lstErgebnisse.IndexFromPoint(e.Location);
            // The tooltip is rebuilt only when the pointer moves onto a different item, not on
            // every mouse move within the same one.
            if (index >= 0 && index != letzterIndex)
            {
                letzterIndex = index;
                string itemText = lstErgebnisse.Items[index]?.ToString();
                double prozent = ExtrahiereProzentwert(itemText ?? "");

                // Each band's lower bound is inclusive. Example: 65 is "Vorstellbar" and 40 to
                // 59.99 is "Möglich". The value -1 from ExtrahiereProzentwert falls to
                // "Ausgeschlossen", but that case shows no tooltip.
                string einschaetzung =
                    prozent >= 100 ? "Definitiv" :
                    prozent >= 90 ? "Höchstwahrscheinlich" :
                    prozent >= 80 ? "Erwartbar" :
                    prozent >= 70 ? "Vermutlich" :
                    prozent >= 60 ? "Vorstellbar" :
                    prozent >= 40 ? "Möglich" :
                    prozent >= 30 ? "Fraglich" :
                    prozent >= 20 ? "Unwahrscheinlich" :
                    prozent >= 10 ? "Zweifelhaft" :
                    prozent >= 1 ? "Abwegig" :
                    "Ausgeschlossen";

                // Example: "→ KI-Verdacht (Wortvielfalt): 33%" gives "KI-Verdacht (Wortvielfalt)",
                // which the map below turns into "Wortvielfalt".
                string cleanText = itemText.Split(':')[0].Replace("→", "").Trim();

                // Mapping: UI-Text → Tag-Name in den Kriterien-Ergebnissen
                var kriteriumsMap = new Dictionary<string, string>
                {
                    { "KI-Verdacht (GPT-Phrasen)",              "GPT-Phrasen" },
                    { "KI-Verdacht (Satzlängen-Konsistenz)",    "Satzlängen-Konsistenz" },
                    { "KI-Verdacht (Wortvielfalt)",             "Wortvielfalt" },
                    { "KI-Verdacht (Unsichtbare Zeichen)",      "Unsichtbare Zeichen" },
                    { "KI-Verdacht (Selbstbezug-Kriterium)",    "Menschliche Selbstbezüge" }
                };

                string lookupTag = kriteriumsMap.TryGetValue(cleanText, out string mappedTag)
                    ? mappedTag
                    : cleanText;

                // The overall line gets a fixed text. Any other label is looked up by its
                // criterion key, or by the cleaned label itself if it is not in the map.
                string beschreibung = cleanText == "KI-Verdacht insgesamt"
                    ? "Gesamtergebnis aller Kriterien, gewichtet nach Relevanz."
                    : analyseManager.BeschreibungZu(lookupTag);

                // Status lines without a percentage, such as the clipboard message, clear the
                // tooltip instead of showing one.
                if (prozent >= 0)
                    listToolTip.SetToolTip(lstErgebnisse, $"{lookupTag}\n\n{beschreibung}\n{einschaetzung} bei {prozent:0.##}\u202F%.");
                else
                    listToolTip.SetToolTip(lstErgebnisse, null);
            }
        }

        #region Designer

        /// <summary>
        /// Attached to mainLayout's Paint event, but it draws nothing, so painting is left entirely
        /// to the panel.
        /// </summary>
        private void mainLayout_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The null check matters because InitializeComponent never assigns components.
            // base.Dispose runs in both cases and releases the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Erstellung des Formulars InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            txtInput = new TextBox();
            txtHumanized = new TextBox();
            lstErgebnisse = new ListBox();
            btnClipboardEinfügen = new Button();
            btnHumanizedÜbernehmen = new Button();
            btnAnalysieren = new Button();
            btnHumanisieren = new Button();
            btnClearInput = new Button();
            btnClearHumanized = new Button();
            tableButtons = new TableLayoutPanel();
            tableTextfelder = new TableLayoutPanel();
            mainLayout = new TableLayoutPanel();
            grpKriterienFilter = new GroupBox();
            pnlKriterienFilter = new Panel();
            lblAngepassterWert = new Label();
            panelErgebnisseUndBild = new Panel();
            pictureBoxInfo = new PictureBox();
            lblZeichenzähler = new Label();
            tableButtons.SuspendLayout();
            tableTextfelder.SuspendLayout();
            mainLayout.SuspendLayout();
            grpKriterienFilter.SuspendLayout();
            panelErgebnisseUndBild.SuspendLayout();
            ((ISupportInitialize)pictureBoxInfo).BeginInit();
            SuspendLayout();
            // 
            // txtInput
            // 
            txtInput.Dock = DockStyle.Fill;
            txtInput.Font = new System.Drawing.Font("Segoe UI", 12F);
            txtInput.Location = new System.Drawing.Point(3, 3);
            txtInput.Multiline = true;
            txtInput.Name = "txtInput";
            txtInput.ScrollBars = ScrollBars.Vertical;
            txtInput.Size = new System.Drawing.Size(491, 378);
            txtInput.TabIndex = 0;
            txtInput.TextChanged += TxtInput_TextChanged;
            txtInput.GotFocus += txtInput_GotFocus;
            txtInput.KeyDown += TxtInput_KeyDown;
            txtInput.LostFocus += txtInput_LostFocus;
            // 
            // txtHumanized
            // 
            txtHumanized.Dock = DockStyle.Fill;
            txtHumanized.Font = new System.Drawing.Font("Segoe UI", 12F);
            txtHumanized.Location = new System.Drawing.Point(500, 3);
            txtHumanized.Multiline = true;
            txtHumanized.Name = "txtHumanized";
            txtHumanized.ReadOnly = true;
            txtHumanized.ScrollBars = ScrollBars.Vertical;
            txtHumanized.Size = new System.Drawing.Size(491, 378);
            txtHumanized.TabIndex = 2;
            // 
            // lstErgebnisse
            // 
            lstErgebnisse.Dock = DockStyle.Fill;
            lstErgebnisse.Font = new System.Drawing.Font("Segoe UI", 12F);
            lstErgebnisse.ItemHeight = 21;
            lstErgebnisse.Location = new System.Drawing.Point(0, 0);
            lstErgebnisse.Name = "lstErgebnisse";
            lstErgebnisse.Size = new System.Drawing.Size(852, 98);
            lstErgebnisse.TabIndex = 3;
            lstErgebnisse.MouseMove += lstErgebnisse_MouseMove;
            // 
            // btnClipboardEinfügen
            // 
            btnClipboardEinfügen.Dock = DockStyle.Fill;
            btnClipboardEinfügen.FlatStyle = FlatStyle.Flat;
            btnClipboardEinfügen.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnClipboardEinfügen.Location = new System.Drawing.Point(3, 3);
            btnClipboardEinfügen.Name = "btnClipboardEinfügen";
            btnClipboardEinfügen.Size = new System.Drawing.Size(159, 64);
            btnClipboardEinfügen.TabIndex = 0;
            btnClipboardEinfügen.TabStop = false;
            btnClipboardEinfügen.Text = "🗐 Zwischenablage";
            btnClipboardEinfügen.Click += btnClipboardEinfügen_Click;
            // 
            // btnHumanizedÜbernehmen
            // 
            btnHumanizedÜbernehmen.Dock = DockStyle.Fill;
            btnHumanizedÜbernehmen.FlatStyle = FlatStyle.Flat;
            btnHumanizedÜbernehmen.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnHumanizedÜbernehmen.Location = new System.Drawing.Point(663, 3);
            btnHumanizedÜbernehmen.Name = "btnHumanizedÜbernehmen";
            btnHumanizedÜbernehmen.Size = new System.Drawing.Size(159, 64);
            btnHumanizedÜbernehmen.TabIndex = 3;
            btnHumanizedÜbernehmen.TabStop = false;
            btnHumanizedÜbernehmen.Text = "↩\uFE0F Übernehmen";
            btnHumanizedÜbernehmen.Click += btnHumanizedÜbernehmen_Click;
            // 
            // btnAnalysieren
            // 
            btnAnalysieren.Dock = DockStyle.Fill;
            btnAnalysieren.FlatStyle = FlatStyle.Flat;
            btnAnalysieren.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnAnalysieren.Location = new System.Drawing.Point(168, 3);
            btnAnalysieren.Name = "btnAnalysieren";
            btnAnalysieren.Size = new System.Drawing.Size(159, 64);
            btnAnalysieren.TabIndex = 1;
            btnAnalysieren.TabStop = false;
            btnAnalysieren.Text = "🔍 Analysieren";
            btnAnalysieren.Click += btnAnalysieren_Click;
            // 
            // btnHumanisieren
            // 
            btnHumanisieren.Dock = DockStyle.Fill;
            btnHumanisieren.FlatStyle = FlatStyle.Flat;
            btnHumanisieren.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnHumanisieren.Location = new System.Drawing.Point(498, 3);
            btnHumanisieren.Name = "btnHumanisieren";
            btnHumanisieren.Size = new System.Drawing.Size(159, 64);
            btnHumanisieren.TabIndex = 2;
            btnHumanisieren.TabStop = false;
            btnHumanisieren.Text = "👥 Humanisieren";
            btnHumanisieren.Click += btnHumanisieren_Click;
            // 
            // btnClearInput
            // 
            btnClearInput.Dock = DockStyle.Fill;
            btnClearInput.FlatStyle = FlatStyle.Flat;
            btnClearInput.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnClearInput.Location = new System.Drawing.Point(333, 3);
            btnClearInput.Name = "btnClearInput";
            btnClearInput.Size = new System.Drawing.Size(159, 64);
            btnClearInput.TabIndex = 4;
            btnClearInput.TabStop = false;
            btnClearInput.Text = "🗑\uFE0F Eingabe";
            btnClearInput.Click += BtnClearInput_Click;
            // 
            // btnClearHumanized
            // 
            btnClearHumanized.Dock = DockStyle.Fill;
            btnClearHumanized.FlatStyle = FlatStyle.Flat;
            btnClearHumanized.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnClearHumanized.Location = new System.Drawing.Point(828, 3);
            btnClearHumanized.Name = "btnClearHumanized";
            btnClearHumanized.Size = new System.Drawing.Size(163, 64);
            btnClearHumanized.TabIndex = 5;
            btnClearHumanized.TabStop = false;
            btnClearHumanized.Text = "🗑\uFE0F Ausgabe";
            btnClearHumanized.Click += BtnClearHumanized_Click;
            // 
            // tableButtons
            // 
            tableButtons.ColumnCount = 6;
            tableButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            tableButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            tableButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            tableButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            tableButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            tableButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.70F));
            tableButtons.Controls.Add(btnClipboardEinfügen, 0, 0);
            tableButtons.Controls.Add(btnAnalysieren, 1, 0);
            tableButtons.Controls.Add(btnClearInput, 2, 0);
            tableButtons.Controls.Add(btnHumanisieren, 3, 0);
            tableButtons.Controls.Add(btnHumanizedÜbernehmen, 4, 0);
            tableButtons.Controls.Add(btnClearHumanized, 5, 0);
            tableButtons.Dock = DockStyle.Fill;
            tableButtons.Location = new System.Drawing.Point(3, 393);
            tableButtons.Name = "tableButtons";
            tableButtons.RowCount = 1;
            tableButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableButtons.Size = new System.Drawing.Size(994, 70);
            tableButtons.TabIndex = 1;
            // 
            // tableTextfelder
            // 
            tableTextfelder.ColumnCount = 2;
            tableTextfelder.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableTextfelder.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableTextfelder.Controls.Add(txtInput, 0, 0);
            tableTextfelder.Controls.Add(txtHumanized, 1, 0);
            tableTextfelder.Dock = DockStyle.Fill;
            tableTextfelder.Location = new System.Drawing.Point(3, 3);
            tableTextfelder.Name = "tableTextfelder";
            tableTextfelder.RowCount = 1;
            tableTextfelder.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableTextfelder.Size = new System.Drawing.Size(994, 384);
            tableTextfelder.TabIndex = 0;
            // 
            // mainLayout
            // 
            mainLayout.ColumnCount = 1;
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mainLayout.Controls.Add(tableTextfelder, 0, 0);
            mainLayout.Controls.Add(tableButtons, 0, 1);
            mainLayout.Controls.Add(grpKriterienFilter, 0, 2);
            mainLayout.Controls.Add(lblAngepassterWert, 0, 3);
            mainLayout.Controls.Add(panelErgebnisseUndBild, 0, 4);
            mainLayout.Dock = DockStyle.Fill;
            mainLayout.Location = new System.Drawing.Point(0, 0);
            mainLayout.Name = "mainLayout";
            mainLayout.RowCount = 5;
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 80F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 76F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 110F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            mainLayout.Size = new System.Drawing.Size(1000, 700);
            mainLayout.TabIndex = 0;
            mainLayout.Paint += mainLayout_Paint;
            // 
            // grpKriterienFilter
            // 
            grpKriterienFilter.Controls.Add(pnlKriterienFilter);
            grpKriterienFilter.Dock = DockStyle.Fill;
            grpKriterienFilter.Font = new System.Drawing.Font("Segoe UI", 12F);
            grpKriterienFilter.Location = new System.Drawing.Point(3, 469);
            grpKriterienFilter.Name = "grpKriterienFilter";
            grpKriterienFilter.Padding = new Padding(10, 25, 10, 10);
            grpKriterienFilter.Size = new System.Drawing.Size(994, 104);
            grpKriterienFilter.TabIndex = 2;
            grpKriterienFilter.TabStop = false;
            grpKriterienFilter.Text = "Kriterien zur Berechnung:";
            // 
            // pnlKriterienFilter
            // 
            pnlKriterienFilter.Dock = DockStyle.Fill;
            pnlKriterienFilter.Location = new System.Drawing.Point(10, 47);
            pnlKriterienFilter.Name = "pnlKriterienFilter";
            pnlKriterienFilter.Size = new System.Drawing.Size(974, 47);
            pnlKriterienFilter.TabIndex = 0;
            // 
            // lblAngepassterWert
            // 
            lblAngepassterWert.BackColor = System.Drawing.SystemColors.Highlight;
            lblAngepassterWert.Dock = DockStyle.Fill;
            lblAngepassterWert.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            lblAngepassterWert.ForeColor = System.Drawing.SystemColors.HighlightText;
            lblAngepassterWert.Location = new System.Drawing.Point(3, 576);
            lblAngepassterWert.Name = "lblAngepassterWert";
            lblAngepassterWert.Size = new System.Drawing.Size(994, 26);
            lblAngepassterWert.TabIndex = 3;
            lblAngepassterWert.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelErgebnisseUndBild
            // 
            panelErgebnisseUndBild.Controls.Add(lstErgebnisse);
            panelErgebnisseUndBild.Controls.Add(pictureBoxInfo);
            panelErgebnisseUndBild.Dock = DockStyle.Fill;
            panelErgebnisseUndBild.Location = new System.Drawing.Point(0, 602);
            panelErgebnisseUndBild.Margin = new Padding(0);
            panelErgebnisseUndBild.Name = "panelErgebnisseUndBild";
            panelErgebnisseUndBild.Size = new System.Drawing.Size(1000, 98);
            panelErgebnisseUndBild.TabIndex = 4;
            // 
            // pictureBoxInfo
            // 
            pictureBoxInfo.BorderStyle = BorderStyle.Fixed3D;
            pictureBoxInfo.Cursor = Cursors.Hand;
            pictureBoxInfo.Dock = DockStyle.Right;
            pictureBoxInfo.Enabled = false;
            pictureBoxInfo.Image = Properties.Resources.logo;
            pictureBoxInfo.Location = new System.Drawing.Point(852, 0);
            pictureBoxInfo.Margin = new Padding(0);
            pictureBoxInfo.Name = "pictureBoxInfo";
            pictureBoxInfo.Size = new System.Drawing.Size(148, 98);
            pictureBoxInfo.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBoxInfo.TabIndex = 4;
            pictureBoxInfo.TabStop = false;
            // 
            // lblZeichenzähler
            // 
            lblZeichenzähler.AutoSize = true;
            lblZeichenzähler.BackColor = System.Drawing.Color.White;
            lblZeichenzähler.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            lblZeichenzähler.ForeColor = System.Drawing.Color.Black;
            lblZeichenzähler.Location = new System.Drawing.Point(0, 0);
            lblZeichenzähler.Name = "lblZeichenzähler";
            lblZeichenzähler.Size = new System.Drawing.Size(100, 23);
            lblZeichenzähler.TabIndex = 0;
            lblZeichenzähler.Text = "0 / 5000 Zeichen";
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1000, 700);
            Controls.Add(mainLayout);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "Form1";
            Text = "MAI Detector";
            WindowState = FormWindowState.Maximized;
            tableButtons.ResumeLayout(false);
            tableTextfelder.ResumeLayout(false);
            tableTextfelder.PerformLayout();
            mainLayout.ResumeLayout(false);
            grpKriterienFilter.ResumeLayout(false);
            panelErgebnisseUndBild.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxInfo).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private TextBox txtInput;
        private TextBox txtHumanized;
        private ListBox lstErgebnisse;
        private Button btnClipboardEinfügen;
        private Button btnHumanizedÜbernehmen;
        private Button btnAnalysieren;
        private Button btnHumanisieren;
        private Button btnClearInput;
        private Button btnClearHumanized;
        private TableLayoutPanel tableButtons;
        private TableLayoutPanel tableTextfelder;
        private TableLayoutPanel mainLayout;
        private Panel pnlKriterienFilter;
        private GroupBox grpKriterienFilter;
        private Label lblAngepassterWert;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created for every instance, but styled and added to the form only in trial mode; the
        /// counter methods return early otherwise.
        /// </summary>
        private Label lblZeichenzähler;
        private PictureBox pictureBoxInfo;
        private Panel panelErgebnisseUndBild;
    }
}
