namespace MAIDetector
{
    /// <summary>
    /// One scoring criterion of KIAnalyseManager; Name is the key of its weight.
    /// </summary>
    public interface IKriterium
    {
        string Name { get; }

        double Bewerte(AnalyseKontext kontext);
    }
}
