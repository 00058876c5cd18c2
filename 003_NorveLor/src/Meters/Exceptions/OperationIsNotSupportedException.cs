using System;

namespace NorveLor.Meters.Exceptions
{
    /// <summary>
    /// Thrown by a meter for an operation its model does not offer.
    /// </summary>
    public class OperationIsNotSupportedException : Exception
    {
        public OperationIsNotSupportedException() : base() { }
    }
}
