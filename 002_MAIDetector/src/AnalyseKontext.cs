/*
 * Holds a text (empty by default) and a test-version flag (false by default), both settable after
 * construction.
 */
namespace MAIDetector
{
    public class AnalyseKontext
    {
        public string Text { get; set; } = string.Empty;

        public bool IstTestversion { get; set; } = false;
    }
}
