using System;
using System.Collections.Generic;
using System.Threading;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters.Exceptions;
using NorveLor.Meters.MPI.MPI530;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// MPI-530 (and MPI-530-IT built on it) keeps its memory on the SDS disc pair that the version
    /// reply names as Disc "AB": the customer/object tree and the measurement pages on disc B, the
    /// settings files on disc A. The tree is read from the two disc images (DiscA, DiscB) and each
    /// measurement page goes through MPI530Parser; the object and point descriptions are read and
    /// sent through SettingsMPI530. On the Bluetooth link the discs are the meter's own, read through
    /// BluetoothComand on the meter's search object (BluetoothRaw pages, BTver2File files); that
    /// link has no file write, so settings are sent only to disc images.
    /// </summary>
    class MPI530 : SDSMeter
    {
        private const string SettingsDisc = "A:/";

        public MPI530() : base()
        {
            _model = MeterModel.MPI530;
        }

        /// <summary>
        /// Neither memory has a layout to ask the meter for, so the config is handed back at once.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            switch (structureType)
            {
                case MemoryStructure.MemoryType.TREE:
                    InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(new TreeConfig(_model)));
                    break;
                case MemoryStructure.MemoryType.Settings:
                    InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(new SettingsConfig(_model)));
                    break;
                default:
                    throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Reads on a thread of its own. A disc that does not mount or a tree that cannot be
        /// rebuilt ends with a TreeError; settings that cannot be read come back empty.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (_isOperationInProgress)
                return;
            if (config.MemoryType == MemoryStructure.MemoryType.Settings)
            {
                SettingsStructure settings = new SettingsStructure((SettingsConfig)config);
                BluetoothComand discs = BluetoothDiscs();
                SDSver2File file = discs == null ? new SDSver2File() : new BTver2File();
                file.ADDSearchobject(discs);
                SDSver2.MountImage(DiscA, 'A');
                settings.Structure.Add(new SettingsMPI530(_basicInformation.SoftwareVersion, SettingsDisc, file).Settings);
                SDSver2.CloseDisc();
                if (discs != null) discs.BluetoothStopCommunication();
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(settings));
                return;
            }
            if (config.MemoryType != MemoryStructure.MemoryType.TREE)
                throw new OperationIsNotSupportedException();

            _isOperationInProgress = true;
            Program_Log.LogError("Meter model:  " + _model.ToString());
            Thread readThread = new Thread(() =>
            {
                BluetoothComand bluetooth = null;
                StructureReadEventArgs read = null;
                try
                {
                    bluetooth = BluetoothDiscs();
                    MPI530FromFile reader = bluetooth == null ? new MPI530FromFile(DiscA, DiscB, _model) : new MPI530FromFile(new MPI530DiscB(bluetooth), _model);
                    reader.StructFromFile += structure => read = structure;
                    reader.Read();
                }
                catch (Exception ex)
                {
                    Program_Log.LogError("Read Data: " + ex.Message);
                }
                // The link is closed before the host hears the tree, so it may go on with the next operation.
                if (bluetooth != null) bluetooth.BluetoothStopCommunication();
                if (read != null)
                    OnStructFromFile(read);
                else if (_isOperationInProgress)
                {
                    _isOperationInProgress = false;
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.TreeError));
                }
            });
            readThread.IsBackground = true;
            readThread.Start();
        }

        /// <summary>
        /// The meter's discs over the Bluetooth link, opened on the meter's search object; null on
        /// any other link.
        /// </summary>
        private BluetoothComand BluetoothDiscs()
        {
            if (SearchObject == null || SearchObject.Type != InterfaceType.Bluetooth)
                return null;
            return new BluetoothComand(SearchObject);
        }

        private void OnStructFromFile(StructureReadEventArgs structure)
        {
            _isOperationInProgress = false;
            InvokeStructureReadingFinished(this, structure);
        }

        /// <summary>
        /// Writes the object and point descriptions of the settings structure back to disc A.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            if (structure.StructureType != MemoryStructure.MemoryType.Settings)
                throw new OperationIsNotSupportedException();
            List<Dictionary<string, ResultSet>> settings = ((SettingsStructure)structure).Structure;
            SDSver2.MountImage(DiscA, 'A');
            bool sent = settings.Count != 0 && new SettingsMPI530(_basicInformation.SoftwareVersion, SettingsDisc, new SDSver2File(), settings[0]).isSendSettings;
            SDSver2.CloseDisc();
            if (sent)
                InvokeSendingStructureFinished(this, EventArgs.Empty);
            else
                InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.TransferError));
        }
    }

    /// <summary>
    /// The MPI-530 disc has the tree layout that MIC5050FromFile reads; a stored entry is one page
    /// holding one or two measurements (its halves), parsed by MPI530Parser.
    /// </summary>
    class MPI530FromFile : MIC5050FromFile
    {
        private readonly string _discB;
        private readonly Meter.MeterModel _model;
        private readonly SDSRaw _raw = new SDSRaw();

        public MPI530FromFile(string discA, string discB, Meter.MeterModel model)
            : base(discA, discB, model)
        {
            _discB = discB;
            _model = model;
        }

        public MPI530FromFile(BluetoothRaw discRaw, Meter.MeterModel model)
            : base(discRaw, model)
        {
            _raw = discRaw;
            _model = model;
        }

        protected override List<ResultSet> GetData(Node node)
        {
            List<ResultSet> resultSet = new List<ResultSet>();
            MPI530Parser parser = new MPI530Parser();
            foreach (Enrty entry in node.MeasEntry)
            {
                SDS.MountImage(_discB);
                byte[] page = _raw.ReadPage("A:/", entry.Page);
                SDS.CloseDisc();
                parser.ParseData(page, resultSet, entry.FirstHalf, entry.SecondHalf, _model);
            }
            return resultSet;
        }
    }

    /// <summary>
    /// Disc B over the Bluetooth link: the tree reader names every page's disc "A:/" (the one image
    /// it mounts), the meter keeps the tree and the measurement pages on disc B.
    /// </summary>
    class MPI530DiscB : BluetoothRaw
    {
        public MPI530DiscB(BluetoothComand command)
        {
            ADDSearchobject(command);
        }

        public override byte[] ReadPage(string discPath, uint pageNumber)
        {
            return base.ReadPage("B:", pageNumber);
        }
    }
}
