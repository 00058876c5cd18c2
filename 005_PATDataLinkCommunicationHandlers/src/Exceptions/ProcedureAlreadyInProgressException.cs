/*
 * Defines a distinct internal exception type with the three usual Exception constructors and no
 * extra state or behavior.
 */
using System;

namespace PATDataLink.CommunicationHandlers.Exceptions
{
    internal class ProcedureAlreadyInProgressException : Exception
    {
        public ProcedureAlreadyInProgressException() { }
        /// <summary>
        /// Passes the message to Exception, where it is exposed through Message.
        /// </summary>
        public ProcedureAlreadyInProgressException(string message) : base(message) { }
        public ProcedureAlreadyInProgressException(string message, Exception inner) : base(message, inner) { }
    }
}
