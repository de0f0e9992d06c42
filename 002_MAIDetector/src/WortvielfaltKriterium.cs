/*
 * Scores low vocabulary variety as a curve over the share of repeated words.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PribeNex;

namespace MAIDetector
{
    public class WortvielfaltKriterium : IKriterium
    {
        
        public string Name => "Wortvielfalt";

        public double Bewerte(AnalyseKontext kontext)
        {
            // \w+ also counts digit runs and underscores as words.
            var woerter = Regex.Matches(kontext.Text, @"\w+", RegexOptions.CultureInvariant)
                               .OfType<Match>()
                               .Select(m => m.Value.ToLower())
                               .ToList();

            if (woerter.Count < 10)
                return 0;

            double diversitaet = woerter.Distinct().Count() / (double)woerter.Count;
            // For example, 20 words with 10 distinct give a variety of 0.5, and 0.5^1.5*100 =
            // 35.36.
            double roh = Math.Pow(1.0 - diversitaet, 1.5) * 100;

            return Math.Round(roh, 2);
        }
    }
}
