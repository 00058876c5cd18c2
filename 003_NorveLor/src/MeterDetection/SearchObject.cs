using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// One place to look for meters (a port, a network interface, the SDS disc, BLE). It hands
    /// the meter a DataManager set up for the model being talked to.
    /// </summary>
    internal abstract class SearchObject
    {
        private ICommunicationManager _dataManager;
        private string _description;

        public abstract Meter.InterfaceType Type { get; }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public ICommunicationManager DataManager
        {
            get { return _dataManager; }
        }

        /// <summary>
        /// Closes the link made for the previous model, if open (a socket link, whose isOpen is
        /// always false, is always closed), and makes a new one with this model's settings from
        /// the catalogue.
        /// </summary>
        public void Initialize(Meter.MeterModel model)
        {
            if (_dataManager != null && (_dataManager.isOpen || _dataManager is SocketsManager))
            {
                _dataManager.StopCommunication();
            }
            _dataManager = CreateDataManager(model);
        }

        protected abstract ICommunicationManager CreateDataManager(Meter.MeterModel model);
    }
}
