namespace PATDataLink.CommunicationHandlers.ProcedureSettings
{
    /// <summary>
    /// Test currents of the protective-earth resistance test (0.2 A, 10 A, 25 A).
    /// </summary>
    public class RPESettings
    {
        public enum RPECurrent
        {
            Current02A,
            Current10A,
            Current25A
        }
    }

    /// <summary>
    /// Test voltages of the insulation resistance test (100 V, 250 V, 500 V).
    /// </summary>
    public class RISOSettings
    {
        public enum RISOVoltage
        {
            Voltage100V,
            Voltage250V,
            Voltage500V
        }
    }

    /// <summary>
    /// Test voltages of the high-voltage test (1500 V, 3000 V).
    /// </summary>
    public class HVTestSettings
    {
        public enum HVMode
        {
            S1500V,
            S3000V
        }
    }
}
