/*
 * Runs five fixed criteria over one text and combines their 0 to 100 scores into a weighted total.
 * BewerteText builds one shared AnalyseKontext and lets each criterion score it in list order. It
 * keeps every raw score under the criterion's Name and adds score times weight where a weight is
 * keyed by that same Name. Those Name strings tie the criteria to gewichtungen and to the texts
 * returned by BeschreibungZu.
 */
using System;
using System.Collections.Generic;

namespace MAIDetector
{
    public class KIAnalyseManager
    {
        private readonly List<IKriterium> kriterien = new()
        {
            new GptPhrasenKriterium(),
            new SatzlängeKriterium(),
            new WortvielfaltKriterium(),
            new WasserzeichenKriterium(),
            new MenschlicheWortwahlKriterium()
        };

        /// <summary>
        /// The five weights add up to 1.0, so with every single score between 0 and 100 the total
        /// also stays between 0 and 100.
        /// </summary>
        public readonly Dictionary<string, double> gewichtungen = new()
        {
            { "GPT-Phrasen", 0.25 },
            { "Satzlängen-Konsistenz", 0.20 },
            { "Wortvielfalt", 0.10 },
            { "Unsichtbare Zeichen", 0.30 },
            { "Menschliche Selbstbezüge", 0.15 }
        };

        private readonly Dictionary<string, string> beschreibungen = new()
        {
            { "GPT-Phrasen", "Typische Floskeln, wie sie von GPT-Texten bekannt sind." },
            { "Satzlängen-Konsistenz", "Gleichmäßig lange Sätze deuten auf maschinelle Generierung hin." },
            { "Wortvielfalt", "Niedrige sprachliche Vielfalt ist typisch für KI-Texte." },
            { "Unsichtbare Zeichen", "Versteckte Sonderzeichen wie Zero-Width oder BOM deuten auf KI-Nutzung hin." },
            { "Menschliche Selbstbezüge", "Fehlende Ich-/Wir-Formen sprechen gegen menschliche Urheberschaft." }
        };

        public string BeschreibungZu(string kriteriumName)
        {
            // An unknown name gives an empty string, never null.
            return beschreibungen.TryGetValue(kriteriumName, out var text) ? text : string.Empty;
        }
        
        public (double KIScore, Dictionary<string, double> Einzelbewertungen) BewerteText(string text, bool istTestversion)
        {
            var einzelbewertungen = new Dictionary<string, double>();
            double gesamt = 0;

            var kontext = new AnalyseKontext()
            {
                Text = text,
                IstTestversion = istTestversion
            };

            foreach (var kriterium in kriterien)
            {
                double wert = kriterium.Bewerte(kontext);
                einzelbewertungen[kriterium.Name] = wert;

                // A criterion without a matching weight still appears in the single scores but
                // adds nothing to the total. Example: GPT-Phrasen 100, Unsichtbare Zeichen 50 and
                // all others 0 give 100*0.25 + 50*0.30 = 40.
                if (gewichtungen.TryGetValue(kriterium.Name, out double gewicht))
                    gesamt += wert * gewicht;
            }

            // Only the total is rounded to two places; single scores are returned as each
            // criterion produced them.
            return (Math.Round(gesamt, 2), einzelbewertungen);
        }
    }
}
