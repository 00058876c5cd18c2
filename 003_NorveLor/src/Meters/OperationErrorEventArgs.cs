/*
 * Carries one error category to event handlers; the constructor sets it and the ErrorType setter
 * can replace it afterwards.
 */
using System;

namespace NorveLor.Meters
{
    public class OperationErrorEventArgs : EventArgs
    {
        private OperationErrorType _errorType;

        public OperationErrorType ErrorType
        {
            get
            {
                return _errorType;
            }
            set
            {
                _errorType = value;
            }
        }

        public OperationErrorEventArgs(OperationErrorType errorType)
        {
            _errorType = errorType;
        }

        /// <summary>
        /// Nested inside the class, so code outside it names the type as
        /// OperationErrorEventArgs.OperationErrorType.
        /// </summary>
        public enum OperationErrorType { Aborted, ConnectionLost, PinInvalid, FileNotFound, FileAlreadyExists, TransferError, NotEnoughSpace, TreeError, BluetoothError, Unknown_Format }
    }
}
