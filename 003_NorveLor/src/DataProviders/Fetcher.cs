using System.Windows.Forms;

namespace NorveLor.DataProviders
{
    /// <summary>
    /// Entry point of the library for the host program.
    /// </summary>
    public class Fetcher
    {
        /// <summary>
        /// The host's control; meters raise their events on its thread. Null when the host has
        /// no window (events are then raised on the communication thread).
        /// </summary>
        public static Control ParentControl { get; set; }
    }
}
