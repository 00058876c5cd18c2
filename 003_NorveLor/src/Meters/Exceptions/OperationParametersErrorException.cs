/*
 * Defines an exception type with a parameterless constructor that passes straight to the base
 * Exception.
 */
using System;

namespace NorveLor.Meters.Exceptions
{
    public class OperationParametersErrorException : Exception
    {
        public OperationParametersErrorException() : base() { }
    }
}
