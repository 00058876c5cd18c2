/*
 * Declares an internal exception type that adds nothing to Exception except its own name, so
 * callers can catch it separately.
 */
using System;

namespace PATDataLink.CommunicationHandlers.Exceptions
{
    internal class InvalidProcedureSettingsException : Exception
    {
        public InvalidProcedureSettingsException() { }
        public InvalidProcedureSettingsException(string message) : base(message) { }
        /// <summary>
        /// Passes the inner exception to Exception so the wrapped cause stays readable through
        /// InnerException.
        /// </summary>
        public InvalidProcedureSettingsException(string message, Exception inner) : base(message, inner) { }
    }
}
