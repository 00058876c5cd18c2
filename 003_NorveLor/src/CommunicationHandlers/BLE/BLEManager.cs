/*
 * Talks to a measuring device over Bluetooth LE. First it scans for advertisements, and each one
 * it receives is passed to `bleDevices` subscribers until the search timer ends the scan.
 * `tryConnectToBluetooth` then binds one GATT service, a write characteristic and a notifying read
 * characteristic. `WriteData` sends raw bytes and starts a 2000 ms reply timer.
 * `CLI_Read_ValueChanged` collects the notified bytes until the frame ends in CR LF. It then
 * raises `DataFrameReceived`. If the reply timer fires first, `CommunicationErrorOccured` reports
 * `MeterIsNotResponding`. The search and the reply share one `timeout` field, so only the most
 * recently created timer can be stopped through it.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Collections.Generic;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Diagnostics;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using Windows.Devices.Bluetooth;
using System.Threading.Tasks;
using System.Timers;
using NorveLor.Meters;

namespace NorveLor.CommunicationHandlers.BLE
{
    partial class BLEManager: ICommunicationManager
    {
        private BluetoothLEAdvertisementWatcher watcher;
        /// <summary>
        /// Scan length in milliseconds, 5000 unless `Timeout` changes it. It is read only when
        /// `startSearchBLEDevice` builds its timer, so a change applies to the next search.
        /// </summary>
        int searchTime = 5000;
        /// <summary>
        /// Holds whichever timer was created last: the search timer from `startSearchBLEDevice` or
        /// the reply timer from `WriteData`. `stopSearchDevices` and `CLI_Read_ValueChanged` stop
        /// whatever it currently refers to.
        /// </summary>
        private System.Timers.Timer timeout;

        /// <summary>
        /// Filled in by `tryConnectToBluetooth`. `WriteData` needs `CLI_Write` to be set, and
        /// replies arrive only after `CLI_Read` has been subscribed.
        /// </summary>
        private BluetoothLEDevice device;
        private GattDeviceService CLI_InterfaceService;
        private GattCharacteristic CLI_Write;
        private GattCharacteristic CLI_Read;

        /// <summary>
        /// This transport has no port name or open state, so both members throw instead of
        /// returning a value.
        /// </summary>
        public string PortName => throw new NotSupportedException();

        public bool isOpen => throw new NotSupportedException();

        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;
        public event EventHandler<BluetoothLEAdvertisementReceivedEventArgs> bleDevices;

        public void Clear()
        {
        }

        /// <summary>
        /// Frames cannot be sent through the interface here; bytes go out through `WriteData`
        /// instead.
        /// </summary>
        public void Send(DataFrame frame)
        {
            throw new NotSupportedException();
        }

        public void StartCommunication()
        {
        }

        public void StopCommunication()
        {
            closeConnection();
        }

        public void Timeout(int time)
        {
            searchTime =time;
        }

        /// <summary>
        /// Starts an active scan with a 500 ms signal sampling interval and a one-shot stop after
        /// `searchTime` milliseconds. Each call creates a new watcher and a new timer, replacing
        /// the previous ones.
        /// </summary>
        public void startSearchBLEDevice()
        {
            Program_Log.LogError("BLE Start Search");
            watcher = new BluetoothLEAdvertisementWatcher { ScanningMode = BluetoothLEScanningMode.Active };
            
            watcher.SignalStrengthFilter.SamplingInterval = TimeSpan.FromMilliseconds(500);

            watcher.Received += bleDeviceFound;

            timeout = new System.Timers.Timer(searchTime);
            timeout.Elapsed += timeoutElapsed;
            // If the watcher fails to start, the method returns before the timer starts, so no
            // automatic stop follows.
            try
            {
                watcher.Start();
            }
            catch (Exception ex)
            {
                Program_Log.LogError("BLESearcgError:"+ex.Message);
                return;
            }
            
            timeout.Start();
        }
        

        /// <summary>
        /// Requires a prior `startSearchBLEDevice`; otherwise `timeout` or `watcher` may be null.
        /// </summary>
        public void stopSearchDevices()
        {
            timeout.Stop();
            timeout.Close();
            watcher.Stop();
        }
        /// <summary>
        /// Runs on a timer thread once the search time has passed and ends the scan.
        /// </summary>
        private void timeoutElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timeout.Stop();
            timeout.Close();
            stopSearchDevices();
        }

        /// <summary>
        /// Passes each received advertisement unchanged to the `bleDevices` subscribers, one call
        /// per advertisement.
        /// </summary>
        private void bleDeviceFound(BluetoothLEAdvertisementWatcher sender,BluetoothLEAdvertisementReceivedEventArgs device)
        {
            Program_Log.LogError("bleDeviceFound:");
            if(bleDevices!= null)
            {
                bleDevices(this,device);
            }
           
        }

        /// <summary>
        /// Resolves the device from its Bluetooth address and takes the first service matching the
        /// interface UUID. It then takes the first write and read characteristics matching their
        /// UUIDs, subscribes to reads and enables notifications. It returns true whenever no
        /// exception occurs, even if a lookup status is not `Success`, and false only after an
        /// exception, such as a malformed UUID string.
        /// </summary>
        public async Task<Boolean> tryConnectToBluetooth(ulong address, String characteristicsInterface
    ,String characteristicsWrite, String characteristicsRead)
        {
            try
            {

                device = await BluetoothLEDevice.FromBluetoothAddressAsync(address);
                
                device.GattServicesChanged += Device_GattServicesChanged;

                var result = await device.GetGattServicesForUuidAsync(new Guid(characteristicsInterface));

                if (result.Status == GattCommunicationStatus.Success)
                {
                    Trace.WriteLine("Bluetooth: Found serwis: " + result.Services[0].Uuid);
                    CLI_InterfaceService = result.Services[0];


                    var characteristics = await CLI_InterfaceService.GetCharacteristicsForUuidAsync(new Guid(characteristicsWrite));

                    if (characteristics.Status == GattCommunicationStatus.Success)
                    {
                        Trace.WriteLine("Bluetooth: Found characteristi CLI_Write: " + characteristics.Characteristics[0].Uuid);
                        CLI_Write = characteristics.Characteristics[0];

                        var characteristics2 = await CLI_InterfaceService.GetCharacteristicsForUuidAsync(new Guid(characteristicsRead));

                        if (characteristics2.Status == GattCommunicationStatus.Success)
                        {
                            Trace.WriteLine("Bluetooth: Found characteristi CLI_Read: " + characteristics2.Characteristics[0].Uuid);
                            CLI_Read = characteristics2.Characteristics[0];
                            
                            // Subscribing before enabling notifications means the first
                            // notification already has a handler.
                            CLI_Read.ValueChanged +=  CLI_Read_ValueChanged;

                            var status = await CLI_Read.WriteClientCharacteristicConfigurationDescriptorAsync(
                                    GattClientCharacteristicConfigurationDescriptorValue.Notify);

                        }

                    }
                }
                return true;
            }
            catch(Exception e) {
                Trace.WriteLine("DeviceBluetoutchLEInterface.Exception: "+e.Message);
            }
            return false;
        }
        private void Device_GattServicesChanged(BluetoothLEDevice sender, object args)
        {
            
        }

        /// <summary>
        /// One reply may arrive split over several notifications. For example, "12" followed by
        /// "3\r\n" leaves 5 bytes in `responseData`, and only the second notification completes the
        /// frame.
        /// </summary>
        private void CLI_Read_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            responseData.AddRange(args.CharacteristicValue.ToArray());
            Program_Log.LogError(responseData.ToArray(), "");

            if(isFrameFinished(responseData))
            {
                ReceivedFrameHandler receivedFrame = new ReceivedFrameHandler(responseData.ToArray());

                // Stops the reply timer so that no "not responding" error follows a complete
                // frame.
                timeout.Stop();
                timeout.Close();

                DataFrameReceived(this, new FetcherDataReceivedEventArgs(receivedFrame));
            }
        }

        /// <summary>
        /// Resets the reply buffer, then starts a 2000 ms reply timer before writing, so the write
        /// itself counts toward the timeout. Being `async void`, it cannot be awaited; exceptions
        /// are only printed.
        /// </summary>
        public async void WriteData(byte[] dataToSend)
        {
            try
            {
                responseData = new List<byte>();

                timeout = new System.Timers.Timer(2000);
                timeout.Elapsed += this.readTimeoutElapsed;
                
                timeout.Start();
                await CLI_Write.WriteValueAsync(dataToSend.AsBuffer(), GattWriteOption.WriteWithResponse);
            }
            catch (Exception e)
            {
                Console.WriteLine("DeviceBluetoutchLEInterface.WriteData: exception:" + e.Message);
            }
        }

        /// <summary>
        /// Stopping the sender matters because a `System.Timers.Timer` repeats by default; without
        /// it, the error would fire every 2 seconds.
        /// </summary>
        private void readTimeoutElapsed(object sender, ElapsedEventArgs e)
        {
            ((System.Timers.Timer)sender).Stop();
            CommunicationErrorOccured(this, new FetcherCommunicationErrorEventArgs(
                                FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.MeterIsNotResponding));
        }

        /// <summary>
        /// True when the last two bytes are CR (13) then LF (10). For example, `[0x41, 13, 10]` is
        /// finished, while `[13]` or `[0x41, 10]` is not.
        /// </summary>
        private bool isFrameFinished(List<byte> data)
        {
            return data.Count >= 2 && data[data.Count - 1] == 10 && data[data.Count - 2] == 13;
        }

        /// <summary>
        /// Reset by each `WriteData` call and appended to by `CLI_Read_ValueChanged`.
        /// </summary>
        private List<byte> responseData = new List<byte>();    
    }
}
