/*
 * Scores the share of characters in a text that belong to a fixed list of invisible, spacing and
 * typographic characters.
 */
using System;
using System.Linq;

namespace MAIDetector
{
    public class WasserzeichenKriterium : IKriterium
    {
        public string Name => "Unsichtbare Zeichen";

        /// <summary>
        /// Besides zero-width and direction marks, the list holds the ellipsis and the en and em
        /// dashes, so typographic punctuation counts too.
        /// </summary>
        internal static readonly char[] kritischeZeichen = new char[]
        {
            '\u00A0', // NBSP
            '\u00AD', // SOFT HYPHEN
            '\u200B', // ZWSP
            '\u200C', // ZWNJ
            '\u200D', // ZWJ
            '\u200E', // LRM
            '\u200F', // RLM
            '\u2026', // ELLIPSIS …
            '\u202F', // NNBSP
            '\u205F', // MMSP
            '\u2060', // WORD JOINER
            '\u2013', // EN DASH –
            '\u2014', // EM DASH —
            '\uFEFF'  // BOM
        };

        public double Bewerte(AnalyseKontext kontext)
        {
            string text = kontext.Text;
            if (string.IsNullOrWhiteSpace(text)) return 0;

            int gesamt        = text.Length;
            int betroffene    = text.Count(c => kritischeZeichen.Contains(c));
            double anteil     = betroffene / (double)gesamt;

            if (anteil < 0.002) return 0;

            // The score rises linearly from 0.2 to 1.2 percent. For example, 7 hits in 1000
            // characters give (0.007-0.002)/0.01 = 0.5, a score of 50.
            double roh = Math.Min(1.0, (anteil - 0.002) / 0.01) * 100;
            return Math.Round(roh, 2);
        }
    }
}
