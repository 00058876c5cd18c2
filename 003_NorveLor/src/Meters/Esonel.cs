using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// Common base of the LAN meters that answer the XML BROADCAST with BROADCASTRESPONSE
    /// (PAT-95, PAT-96, MIC-2511, MPI-515, MPI-516, PVM-1530). They speak the same XML frames over the socket
    /// data manager as PAT815 (CONNECTED, DATABASEINFO, FILEREQUEST, FILE, ...), so the whole
    /// session is PAT815's; the subclasses set their model and create both reset events unsignalled.
    /// </summary>
    internal class Esonel : PAT815
    {
        public Esonel()
            : base()
        {
        }
    }
}
