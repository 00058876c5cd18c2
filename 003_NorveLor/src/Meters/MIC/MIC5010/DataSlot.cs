namespace NorveLor.Meters.MIC.MIC5010
{
    /// <summary>
    /// Slots of one MIC5010 cell record, in the order of m_ResultSetSize and m_ResultSetOffset in
    /// MIC5010Parser.Init().
    /// </summary>
    internal enum DataSlot
    {
        Basic = 0,
        Rcont = 1,
        Riso = 2
    }
}
