/*
 * Tests for the five scoring criteria and for the weighted total that KIAnalyseManager builds from
 * them. Each criterion is scored directly through the helper Bewerte, which wraps the text in a
 * fresh AnalyseKontext, so no state carries from one call to the next. The expected numbers pin
 * the edge cases: empty or blank input, too few sentences or words, lower thresholds and the cap
 * at 100. Saetze repeats one sentence to reach a given sentence count or text length.
 */
using System.Linq;
using MAIDetector;
using Xunit;

namespace Tests
{
    public class AnalyseTests
    {
        /// <summary>
        /// Sets only Text on the context, so these criteria are checked without any other context
        /// data.
        /// </summary>
        private static double Bewerte(IKriterium kriterium, string text) =>
            kriterium.Bewerte(new AnalyseKontext { Text = text });

        /// <summary>
        /// Repeats are joined with single spaces; for example, 30 copies of a 40-character sentence
        /// give 30 × 40 + 29 = 1229 characters.
        /// </summary>
        private static string Saetze(string satz, int anzahl) =>
            string.Join(" ", Enumerable.Repeat(satz, anzahl));

        [Fact]
        public void BewerteText_GewichtetDieFuenfKriterienZumGesamtwert()
        {
            // The dictionary of single scores is returned together with the weighted total.
            var (gesamt, einzeln) = new KIAnalyseManager().BewerteText("Dies legt nahe, dass es klappt.", false);

            // Comparing the key sequence also pins the order in which the criteria are reported.
            Assert.Equal(new[] { "GPT-Phrasen", "Satzlängen-Konsistenz", "Wortvielfalt", "Unsichtbare Zeichen", "Menschliche Selbstbezüge" },
                         einzeln.Keys);
            Assert.Equal(100, einzeln["GPT-Phrasen"]);
            Assert.Equal(50, einzeln["Menschliche Selbstbezüge"]);
            // Checked as a sum, so only the combined value of these three is pinned.
            Assert.Equal(0, einzeln["Satzlängen-Konsistenz"] + einzeln["Wortvielfalt"] + einzeln["Unsichtbare Zeichen"]);
            // 100 × 0.25 + 50 × 0.15
            Assert.Equal(32.5, gesamt);
        }

        [Fact]
        public void GptPhrasen_LeerKeinTrefferEinTrefferUndDeckel()
        {
            var k = new GptPhrasenKriterium();
            // Whitespace-only text scores 0 without any phrase being listed.
            Assert.Equal(0, Bewerte(k, "   "));
            Assert.Equal(0, Bewerte(k, "Heute scheint die Sonne."));
            Assert.Empty(k.GefundenePhrasen);

            Assert.Equal(50, Bewerte(k, "im hinblick auf das Wetter"));
            // The match ignores case, but the list reports the phrase in its listed spelling.
            Assert.Equal(new[] { "Im Hinblick auf" }, k.GefundenePhrasen);

            // Three hits cap the score at 100; a count of 3 rather than 4 shows that
            // GefundenePhrasen is rebuilt on each call, not accumulated.
            Assert.Equal(100, Bewerte(k, "Im Endeffekt, Tauchen wir ein, In ähnlicher Weise."));
            Assert.Equal(3, k.GefundenePhrasen.Count);
        }

        [Fact]
        public void Satzlaenge_WenigeSaetzeGleichmaessigUndUngleichmaessig()
        {
            var k = new SatzlängeKriterium();
            // A single sentence gives no length comparison and scores 0.
            Assert.Equal(0, Bewerte(k, "Nur ein Satz."));
            // Two equal sentences: raw 100, scaled down to a quarter.
            Assert.Equal(25, Bewerte(k, "Der Hund bellt. Die Katze ruht."));
            // With five equal sentences the quarter scaling seen for two sentences no longer
            // applies.
            Assert.Equal(100, Bewerte(k, Saetze("Der Hund bellt.", 5)));
            // Lengths 2 and 40: variation over 0.5 gives 0.
            Assert.Equal(0, Bewerte(k, "A. " + new string('b', 39) + "."));
        }

        [Fact]
        public void Satzlaenge_LangerTextOhneSchlusszeichenLaesstLetztenSatzWeg()
        {
            var k = new SatzlängeKriterium();
            string text = Saetze("Dieser Satz ist immer genau gleich lang.", 30);
            Assert.True(text.Length >= 1000);

            // The unterminated tail is dropped, so only the 30 equal sentences count and the score
            // stays at 100.
            Assert.Equal(100, Bewerte(k, text + " und dann bricht er"));
            // A closed tail counts as a shorter sentence and lowers the consistency.
            Assert.True(Bewerte(k, text + " und dann endet er.") < 100);
        }

        [Fact]
        public void Wortvielfalt_UnterZehnWoertenAllesVerschiedenUndHalbVerschieden()
        {
            var k = new WortvielfaltKriterium();
            // Nine words are below the ten-word minimum and give 0.
            Assert.Equal(0, Bewerte(k, "eins zwei drei vier fünf sechs sieben acht neun"));
            Assert.Equal(0, Bewerte(k, "eins zwei drei vier fünf sechs sieben acht neun zehn"));
            // Upper and lower case fold together, leaving five distinct words out of ten; an exact
            // 35.36 means the result is rounded to two decimals.
            Assert.Equal(35.36, Bewerte(k, "a b c d e A B C D E"));
        }

        [Fact]
        public void Wasserzeichen_LeerUnterSchwelleMitteUndDeckel()
        {
            var k = new WasserzeichenKriterium();
            // Empty text gives 0 rather than a division by a zero length.
            Assert.Equal(0, Bewerte(k, ""));
            // 1 of 1000 characters = 0.1 %: below the 0.2 % floor.
            Assert.Equal(0, Bewerte(k, new string('x', 999) + "\u200B"));
            // 7 of 1000 = 0.7 %
            Assert.Equal(50, Bewerte(k, new string('x', 993) + new string('\u2014', 7)));
            // 10 of 100 characters is 10 %, far above the range that maps to 100, so the score is
            // capped.
            Assert.Equal(100, Bewerte(k, new string('x', 90) + new string('\uFEFF', 10)));
        }

        [Fact]
        public void MenschlicheWortwahl_NeutralOhneSelbstbezugUndAnteil()
        {
            var k = new MenschlicheWortwahlKriterium();
            // A five-word text containing "Ich" scores 50.
            Assert.Equal(50, Bewerte(k, "Ich schreibe nur wenige Worte."));
            // Twelve words with no self-reference score the full 100.
            Assert.Equal(100, Bewerte(k, Saetze("Der Text spricht nur von Dingen.", 2)));
            // One self-reference in 100 words gives 60; the zero-width space inside it is removed first.
            string text = "I\u200Bch " + Saetze("wort", 99);
            Assert.Equal(60, Bewerte(k, text));
        }
    }
}
