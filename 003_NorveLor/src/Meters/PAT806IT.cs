namespace NorveLor.Meters
{
    /// <summary>
    /// The PAT-806 variant that the search probes beside a PAT-806 (version reply "PAT-806a",
    /// PAT806ITParser): the PAT806 protocol with its own model identity.
    /// </summary>
    internal class PAT806IT : PAT806
    {
        public PAT806IT()
            : base()
        {
            _model = MeterModel.PAT806IT;
        }
    }

    /// <summary>
    /// Same requests as the PAT-806.
    /// </summary>
    class PAT806ITCommandBuilder : PAT806CommandBuilder
    {
    }
}
