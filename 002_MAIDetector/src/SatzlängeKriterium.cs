/*
 * Scores how uniform sentence lengths are, measured in characters, with higher values for more
 * even lengths. The score is scaled down when there are only two to four sentences.
 */
using System;
using System.Linq;

namespace MAIDetector
{
    public class SatzlängeKriterium : IKriterium
    {
        public string Name => "Satzlängen-Konsistenz";

        public double Bewerte(AnalyseKontext kontext)
        {
            string text = kontext.Text;
            // Splits after ., ! or ? followed by whitespace, so the punctuation stays with its
            // sentence. An abbreviation with a period also ends a piece here.
            var saetze = System.Text.RegularExpressions.Regex
                .Split(text, @"(?<=[.!?])\s+")
                .Where(s => s.Length > 0)
                .ToList();

            // Wenn Text ≥1000 Zeichen und nicht mit Satzzeichen endet, letzten Satz weglassen
            if (text.Length >= 1000 && !System.Text.RegularExpressions.Regex.IsMatch(text.TrimEnd(), @"[.!?]['”»)]?\s*$") && saetze.Count > 0)
            {
                saetze.RemoveAt(saetze.Count - 1);
            }

            int anzahl = saetze.Count;
            if (anzahl < 2) return 0;

            var laengen = saetze.Select(s => s.Length).ToList();
            double durchschnitt = laengen.Average();
            double varianz = laengen.Average(v => Math.Pow(v - durchschnitt, 2));

            // This is the coefficient of variation. Lengths 40 and 60 give a mean of 50 and a
            // deviation of 10, so 0.2, which yields a raw score of 60. Anything at 0.5 or above
            // scores 0.
            double schwankung = Math.Sqrt(varianz) / durchschnitt;
            double roh = Math.Max(0, (1.0 - (Math.Min(schwankung, 0.5) / 0.5))) * 100;

            // Two sentences keep a quarter of the raw score, so the example above ends at 15. Five
            // or more sentences keep all of it.
            double gewichtung = anzahl switch
            {
                <= 2 => 0.25,
                3 => 0.5,
                4 => 0.75,
                _ => 1.0
            };

            return Math.Round(roh * gewichtung, 2);
        }
    }
}
