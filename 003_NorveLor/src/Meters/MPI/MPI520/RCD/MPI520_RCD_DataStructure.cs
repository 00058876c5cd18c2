namespace NorveLor.Meters.MPI.MPI520.RCD
{
    /// <summary>
    /// The member order fixes the stored codes 0 to 2; keep it when adding types.
    /// </summary>
    internal enum RCDType
    {
        GENERAL_PURPOSE,       //Ogólnego przeznaczenia
        SHORT_DELAY,           //Zwłoczny krótkotrwale
        SELECTIVE,             //Selektywny
    }

    internal enum ULVoltage
    {
        UL12_5,                //12,5V
        UL25V,                 //25V
        UL50V,                 //50V
    }
    /// <summary>
    /// NO_VERDICT is 0, so a default-initialised value reads as having no verdict yet.
    /// </summary>
    internal enum Verdict
    {
        /// <summary>
        /// Jeszcze go nie ma
        /// </summary>
        NO_VERDICT,
        GOOD,
        BAD,
    };
}
