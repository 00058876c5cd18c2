using System;
using System.Threading;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// MIC-10k1, and MIC10s1 and MIC5050 built on it, keep their memory on the SDS disc pair that
    /// the version reply names as Disc "AB": the customer/object tree and the measurement pages on
    /// disc B, the waveform logger on disc A. Only the tree memory is offered. MIC10k1FromFile
    /// rebuilds the tree from the two disc images and MIC10k1Parser parses each measurement.
    /// </summary>
    class MIC10k1 : SDSMeter
    {
        public MIC10k1() : base()
        {
            _model = MeterModel.MIC10k1;
        }

        /// <summary>
        /// The tree has no layout to ask the meter for, so the config is handed back at once.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            if (structureType != MemoryStructure.MemoryType.TREE)
            {
                throw new OperationIsNotSupportedException();
            }
            InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(new TreeConfig(_model)));
        }

        /// <summary>
        /// Reads on a thread of its own. A disc that does not mount, or a tree that cannot be
        /// rebuilt, ends with a TreeError.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (config.MemoryType != MemoryStructure.MemoryType.TREE || _isOperationInProgress)
            {
                throw new OperationIsNotSupportedException();
            }
            _isOperationInProgress = true;
            Program_Log.LogError("Meter model:  " + _model.ToString());
            MIC10k1FromFile reader = new MIC10k1FromFile(DiscA, DiscB, _model);
            reader.StructFromFile += OnStructFromFile;
            Thread readThread = new Thread(() =>
            {
                try
                {
                    reader.Read();
                }
                catch (Exception ex)
                {
                    Program_Log.LogError("Read Data: " + ex.Message);
                }
                if (_isOperationInProgress)
                {
                    _isOperationInProgress = false;
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.TreeError));
                }
            });
            readThread.IsBackground = true;
            readThread.Start();
        }

        private void OnStructFromFile(StructureReadEventArgs structure)
        {
            _isOperationInProgress = false;
            InvokeStructureReadingFinished(this, structure);
        }
    }
}
