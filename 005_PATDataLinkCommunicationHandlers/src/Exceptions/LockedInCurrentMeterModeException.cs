using System;

namespace PATDataLink.CommunicationHandlers.Exceptions
{
    /// <summary>
    /// The meter did not switch modes when requested.
    /// </summary>
    internal class LockedInCurrentMeterModeException : Exception
    {
        public LockedInCurrentMeterModeException()
        {
        }

        public LockedInCurrentMeterModeException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException so its cause and stack trace survive.
        /// </summary>
        public LockedInCurrentMeterModeException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
