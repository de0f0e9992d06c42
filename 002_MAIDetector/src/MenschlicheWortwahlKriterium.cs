/*
 * Scores how little a text refers to its writer by counting German first-person singular and
 * plural words among all letter runs. Higher means fewer self references: 100 for none, falling
 * steeply as their share grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MAIDetector
{
    public class MenschlicheWortwahlKriterium : IKriterium
    {
        public string Name => "Menschliche Selbstbezüge";

        
         private static readonly HashSet<string> selbstbezogeneWörter = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
                "ich", "mir", "mich", "mein", "meine", "meiner", "meines", "meinem", "meinen",
                "wir", "uns", "unser", "unsere", "unserer", "unseres", "unserem", "unseren"
            };
        
        private static readonly Regex wortRegex = new Regex(@"\p{L}+", RegexOptions.Compiled);
        /// <summary>
        /// These zero-width and BOM characters are removed before splitting into words. A hidden
        /// character inside a word would otherwise cut it into two fragments that match no entry.
        /// </summary>
        private static readonly Regex unsichtbareZeichenRegex = new Regex(@"[\u200B\u200C\u200D\u2060\uFEFF]", RegexOptions.Compiled);
        
        public double Bewerte(AnalyseKontext kontext)
        {
            string text = kontext.Text;

            // Unsichtbare Zeichen entfernen
            text = unsichtbareZeichenRegex.Replace(text, string.Empty);

            // Nur ganze Wörter erfassen
            var wörter = wortRegex.Matches(text)
                .Cast<Match>()
                .Select(m => m.Value.ToLowerInvariant())
                .ToList();

            int gesamt = wörter.Count;
            if (gesamt < 10)
                return 50; // Zu wenig Text für robuste Analyse

            int selbstbezogene = wörter.Count(w => selbstbezogeneWörter.Contains(w));

            if (selbstbezogene == 0)
                return 100;

            double anteil = selbstbezogene / (double)gesamt;
            // Each percentage point of self references costs 40 points. For example, 2 of 100
            // words gives 0.02*4000 = 80, leaving 20. From 2.5 percent upward, the score is
            // clamped to 0.
            double bewertung = Math.Max(0, 100 - anteil * 4000);

            return Math.Round(bewertung, 2);
        }
    }
}
