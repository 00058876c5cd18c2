namespace NorveLor.Meters.MPI.MPI530
{
    /// <summary>
    /// One insulation reading. Riso and Uiso stay NaN unless set, and the three flags are stored
    /// exactly as passed in.
    /// </summary>
    internal class RISOpoint
    {
        public bool Noise;
        public bool Limit;
        public bool ACDCNoise;
        /// <summary>
        /// Wartość wartości rezystancji wydłużonej R0 lub Rx
        /// </summary>
        public float Riso = float.NaN;
        /// <summary>
        /// Wartość mierzonego napięcia
        /// </summary>
        public float Uiso = float.NaN;

        public RISOpoint(float riso,float uiso, bool noise, bool limit, bool ACDCnoise)
        {
            Riso = riso;
            Uiso = uiso;
            Noise = noise;
            Limit = limit;
            ACDCNoise = ACDCnoise;
        }


    }
}
