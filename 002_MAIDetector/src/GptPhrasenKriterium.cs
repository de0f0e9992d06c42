/*
 * Scores a text by how many entries of a fixed German phrase table occur in it, as one weighted
 * criterion of the analysis. Bewerte scans the text for every key of the table, records the hits
 * in GefundenePhrasen and turns their count into a 0 to 100 score. The static accessors expose the
 * same table, either the keys alone or each key with its plainer replacement wording.
 * GefundenePhrasen is overwritten by each call, so it describes only the most recently scored
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MAIDetector
{
    public class GptPhrasenKriterium : IKriterium
    {
        /// <summary>
        /// The weighting and description tables in KIAnalyseManager look up this exact string, so
        /// changing it here drops this criterion's weight.
        /// </summary>
        public string Name => "GPT-Phrasen";
        /// <summary>
        /// ToList builds a new list from the keys on every access, so callers get a snapshot in
        /// dictionary order.
        /// </summary>
        public static IReadOnlyList<string> BekanntePhrasen => ersetzungen.Keys.ToList();
        /// <summary>
        /// Bewerte only reads the keys; the values, a plainer wording for each phrase, are used
        /// only through this accessor.
        /// </summary>
        public static IReadOnlyDictionary<string, string> Ersetzungen => ersetzungen;
        public double Bewerte(AnalyseKontext kontext)
        {
            var text = kontext.Text;
            // The list is cleared before the empty-text return, so a blank text never leaves the
            // previous call's matches behind.
            GefundenePhrasen.Clear();
            if (string.IsNullOrWhiteSpace(text))
                return 0;

            foreach (var phrase in ersetzungen.Keys)
            {
                // This is a case-insensitive ordinal substring test with no word boundaries, and
                // each key counts once however often it appears.
                if (text.IndexOf(phrase, StringComparison.OrdinalIgnoreCase) >= 0)
                    GefundenePhrasen.Add(phrase);
            }

            // One phrase gives 50, and two or more give the cap of 100, so further hits do not
            // raise the score.
            return Math.Min(100, GefundenePhrasen.Count * 50);
        }
        
        /// <summary>
        /// Filled by the last Bewerte call on this instance and read back by callers afterwards.
        /// </summary>
        public List<string> GefundenePhrasen { get; private set; } = new();
    
        /// <summary>
        /// Some keys contain others. "Dies legt nahe, dass" also matches "Dies legt nahe", so that
        /// single phrase yields two hits and a score of 100.
        /// </summary>
        private static readonly Dictionary<string, string> ersetzungen = new()
        {
            { "Es ist wichtig zu beachten, dass", "Man sollte nicht vergessen," },
            { "Zusammenfassend lässt sich sagen", "Kurz gesagt," },
            { "Ein weiterer Aspekt ist", "Außerdem zählt," },
            { "Dies zeigt deutlich", "Offensichtlich," },
            { "kann als vorteilhaft betrachtet werden", "ist wahrscheinlich ganz nützlich" },
            { "Es lässt sich feststellen, dass", "Man merkt, dass" },
            { "Im Hinblick auf", "Bezogen auf" },
            { "Abschließend kann gesagt werden", "Zum Schluss noch dies," },
            { "Die folgenden Punkte sind relevant", "Hier einige wichtige Aspekte:" },
            { "Im Allgemeinen lässt sich sagen", "Generell gilt" },
            { "Nicht zuletzt sollte erwähnt werden", "Abschließend sei erwähnt" },
            { "Dies verdeutlicht", "Dies macht klar" },
            { "Ein weiterer wichtiger Punkt ist", "Außerdem ist zu berücksichtigen" },
            { "Zusammenfassend kann man sagen", "Abschließend lässt sich sagen" },
            { "Dies legt nahe", "Dies deutet darauf hin" },
            { "Ein zentrales Element dabei ist", "Wichtig in diesem Zusammenhang ist" },
            { "Es zeigt sich deutlich, dass", "Man erkennt, dass" },
            { "Dies wirft die Frage auf", "Das führt zu der Überlegung" },
            { "In der heutigen Zeit", "Angesichts aktueller Entwicklungen" },
            { "Ein häufiger diskutiertes Thema ist", "Oft wird darüber gesprochen, dass" },
            { "In einer Welt, in der", "Heutzutage" },
            { "Es lässt sich nicht leugnen, dass", "Unbestreitbar ist" },
            { "Es ist erwähnenswert, dass", "Man sollte beachten" },
            { "Es ist allgemein anerkannt, dass", "Allgemein bekannt ist" },
            { "Vor diesem Hintergrund", "Angesichts dessen" },
            { "Es ist von entscheidender Bedeutung", "Wichtig ist" },
            { "Um diesen Punkt zu unterstreichen", "Zur Verdeutlichung" },
            { "Im Großen und Ganzen", "Insgesamt" },
            { "Es lohnt sich, zu erwähnen", "Bemerkenswert ist" },
            { "In ähnlicher Weise", "Ebenso" },
            { "Unter Berücksichtigung der Tatsache, dass", "Wenn man bedenkt, dass" },
            { "Dies legt nahe, dass", "Daraus ergibt sich" },
            { "Von besonderem Interesse ist", "Interessant ist" },
            { "Es ist bemerkenswert, dass", "Auffällig ist" },
            { "Dies führt unweigerlich zu der Schlussfolgerung, dass", "Daraus lässt sich schließen" },
            { "Es stellt sich heraus, dass", "Es zeigt sich" },
            { "Von diesem Standpunkt aus", "Aus dieser Perspektive" },
            { "Im Endeffekt", "Letztlich" },
            { "Diese Erkenntnisse deuten darauf hin", "Dies weist darauf hin" },
            { "In der heutigen hektischen Welt", "Heutzutage" },
            { "Tauchen wir ein", "Lassen Sie uns beginnen" },
            { "Lassen Sie uns in die Welt von", "Beginnen wir mit" },
            { "Dies führt zu der Erkenntnis, dass", "Daraus folgt" },
            { "In Anbetracht dessen, dass", "Wenn man berücksichtigt, dass" },
            { "Es versteht sich von selbst, dass", "Natürlich ist" },
            { "Es muss bedacht werden, dass", "Man sollte bedenken" },
            { "Es ist jedoch wichtig zu beachten, dass", "Dennoch sollte man beachten" },
            { "Insgesamt ist", "Zusammenfassend ist" }
        };
    

    }
}
