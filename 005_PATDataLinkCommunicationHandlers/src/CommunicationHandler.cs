namespace PATDataLink.CommunicationHandlers
{
    /// <summary>
    /// Holds the measurement types of a PAT tester's tests. Procedure files store a test's type
    /// by its name (TestSetting.TES_Name), so member names must stay as they are.
    /// </summary>
    public class CommunicationHandler
    {
        public enum MeasurementType
        {
            VisualityTest,
            VisualInspection,
            RPE,
            RISO,
            Isub,
            Idelta,
            IPE,
            It,
            Power,
            IClamp,
            RCD,
            HV,
            IEC_Complete,
            Manual,
            OutTest
        }
    }
}
