namespace NorveLor.Meters
{
    /// <summary>
    /// A meter whose memory is on an SDS disc pair (MIC10k1 and MPI530 and the models built on
    /// them): the SDS search hands it the image files of its discs A and B, which it reads.
    /// </summary>
    abstract class SDSMeter : Meter
    {
        internal string DiscA;
        internal string DiscB;
    }
}
