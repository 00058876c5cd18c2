namespace NorveLor.Meters
{
    /// <summary>
    /// Common base of the PAT-80 series (PAT-85, PAT-86, iPAT2, iPAT3): testers reached over the
    /// LAN with the MMR650 session (XML frames, PIN "123"), as METROiPAT_Linux and the other
    /// *_Linux models are. The subclasses set their model and PIN after this constructor.
    /// </summary>
    internal class PAT80 : MMR650
    {
        public PAT80()
            : base()
        {
            _model = MeterModel.PAT80;
        }
    }
}
