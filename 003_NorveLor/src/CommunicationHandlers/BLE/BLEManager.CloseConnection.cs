namespace NorveLor.CommunicationHandlers.BLE
{
    partial class BLEManager
    {
        /// <summary>
        /// Ends the GATT connection made by tryConnectToBluetooth; the next read needs a new
        /// connection.
        /// </summary>
        public void closeConnection()
        {
            Program_Log.LogError("BLE Close Connection");
            if (CLI_Read != null)
            {
                CLI_Read.ValueChanged -= CLI_Read_ValueChanged;
            }
            if (device != null)
            {
                device.GattServicesChanged -= Device_GattServicesChanged;
                device.Dispose();
            }
            CLI_Read = null;
            CLI_Write = null;
            CLI_InterfaceService = null;
            device = null;
        }
    }
}
