// Stand-in for the Windows Runtime Bluetooth LE API (Windows.Devices.Bluetooth*, Windows.Foundation,
// Windows.Storage.Streams and the WinRT buffer extensions), which is not served outside Windows:
// exactly the types and members BLEManager calls, as plain .NET (Task instead of IAsyncOperation).
// Behind it is a stand-in radio whose only devices are the stand-in BT120 devices of
// StandInBT120.cs, read from the files the NORVELOR_BLE_DEVICES setting names.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        class ArrayBuffer : IBuffer
        {
            public byte[] Data;
        }

        public static IBuffer AsBuffer(this byte[] source)
        {
            return new ArrayBuffer { Data = source };
        }

        public static byte[] ToArray(this IBuffer source)
        {
            // In this stub, only buffers made by AsBuffer can be converted; any other IBuffer
            // throws InvalidCastException, while the real ToArray copies any buffer.
            return (byte[])((ArrayBuffer)source).Data.Clone();
        }
    }
}

namespace Windows.Devices.Bluetooth
{
    public class BluetoothSignalStrengthFilter
    {
        /// <summary>
        /// In this stub, the value is stored but has no effect, whereas on Windows it sets how
        /// often advertisements from a device are reported.
        /// </summary>
        public TimeSpan? SamplingInterval { get; set; }
    }

    public class BluetoothLEDevice : IDisposable
    {
        internal StandInBT120 Device;

        /// <summary>
        /// This stub never raises this event; Windows raises it when the device's services change.
        /// </summary>
        public event Windows.Foundation.TypedEventHandler<BluetoothLEDevice, object> GattServicesChanged;

        /// <summary>
        /// Null when no device with that address is in range, as on Windows.
        /// </summary>
        public static Task<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress)
        {
            return Task.Run(() =>
            {
                StandInBT120 device = StandInBT120.InRange().Find(d => d.Address == bluetoothAddress);
                return device == null ? null : new BluetoothLEDevice { Device = device };
            });
        }

        /// <summary>
        /// Drops the connection: the device sends no more notifications.
        /// </summary>
        public void Dispose()
        {
            Device.Notify = null;
        }

        public Task<GattDeviceServicesResult> GetGattServicesForUuidAsync(Guid serviceUuid)
        {
            return Task.Run(() =>
            {
                List<GattDeviceService> services = new List<GattDeviceService>();
                if (Device.IsOn && serviceUuid == StandInBT120.Service)
                {
                    services.Add(new GattDeviceService { Uuid = serviceUuid, Device = Device });
                }
                return new GattDeviceServicesResult
                {
                    Status = Device.IsOn ? GattCommunicationStatus.Success : GattCommunicationStatus.Unreachable,
                    Services = services
                };
            });
        }
    }
}

namespace Windows.Devices.Bluetooth.Advertisement
{
    public enum BluetoothLEScanningMode
    {
        Active = 1,
    }

    public class BluetoothLEAdvertisementReceivedEventArgs
    {
        public ulong BluetoothAddress { get; internal set; }
    }

    /// <summary>
    /// Each stand-in device in range advertises once after Start, from another thread.
    /// </summary>
    public class BluetoothLEAdvertisementWatcher
    {
        private CancellationTokenSource _stop;

        /// <summary>
        /// In this stub, the value is stored but ignored, whereas on Windows active mode sends scan
        /// requests.
        /// </summary>
        public BluetoothLEScanningMode ScanningMode { get; set; }
        public BluetoothSignalStrengthFilter SignalStrengthFilter { get; } = new BluetoothSignalStrengthFilter();

        public event Windows.Foundation.TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;

        public void Start()
        {
            CancellationTokenSource stop = new CancellationTokenSource();
            _stop = stop;
            Task.Run(() =>
            {
                foreach (StandInBT120 device in StandInBT120.InRange())
                {
                    Thread.Sleep(100);
                    if (stop.IsCancellationRequested)
                    {
                        return;
                    }
                    Received?.Invoke(this, new BluetoothLEAdvertisementReceivedEventArgs { BluetoothAddress = device.Address });
                }
            });
        }

        public void Stop()
        {
            _stop?.Cancel();
        }
    }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public enum GattCommunicationStatus
    {
        Success = 0,
        Unreachable = 1,
    }

    public enum GattClientCharacteristicConfigurationDescriptorValue
    {
        Notify = 1,
    }

    public enum GattWriteOption
    {
        WriteWithResponse = 0,
    }

    public class GattDeviceServicesResult
    {
        public GattCommunicationStatus Status { get; internal set; }
        public IReadOnlyList<GattDeviceService> Services { get; internal set; }
    }

    public class GattCharacteristicsResult
    {
        public GattCommunicationStatus Status { get; internal set; }
        public IReadOnlyList<GattCharacteristic> Characteristics { get; internal set; }
    }

    public class GattValueChangedEventArgs
    {
        public IBuffer CharacteristicValue { get; internal set; }
    }

    public class GattDeviceService
    {
        internal StandInBT120 Device;

        public Guid Uuid { get; internal set; }

        public Task<GattCharacteristicsResult> GetCharacteristicsForUuidAsync(Guid characteristicUuid)
        {
            return Task.Run(() =>
            {
                List<GattCharacteristic> characteristics = new List<GattCharacteristic>();
                if (characteristicUuid == StandInBT120.WriteCharacteristic || characteristicUuid == StandInBT120.ReadCharacteristic)
                {
                    characteristics.Add(new GattCharacteristic { Uuid = characteristicUuid, Device = Device });
                }
                return new GattCharacteristicsResult
                {
                    Status = Device.IsOn ? GattCommunicationStatus.Success : GattCommunicationStatus.Unreachable,
                    Characteristics = characteristics
                };
            });
        }
    }

    public class GattCharacteristic
    {
        internal StandInBT120 Device;

        public Guid Uuid { get; internal set; }

        public event Windows.Foundation.TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Notify on the read characteristic sends the device's replies here, in notifications of
        /// up to 20 bytes.
        /// </summary>
        public Task<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue clientCharacteristicConfigurationDescriptorValue)
        {
            return Task.Run(() =>
            {
                if (!Device.IsOn)
                {
                    return GattCommunicationStatus.Unreachable;
                }
                if (clientCharacteristicConfigurationDescriptorValue == GattClientCharacteristicConfigurationDescriptorValue.Notify)
                {
                    Device.Notify = chunk => ValueChanged?.Invoke(this, new GattValueChangedEventArgs { CharacteristicValue = chunk.AsBuffer() });
                }
                return GattCommunicationStatus.Success;
            });
        }

        public Task<GattCommunicationStatus> WriteValueAsync(IBuffer value, GattWriteOption writeOption)
        {
            byte[] data = value.ToArray();
            // writeOption is ignored here, unlike on Windows, where it chooses between a write
            // with a response and one without.
            return Task.Run(() => Device.Write(data) ? GattCommunicationStatus.Success : GattCommunicationStatus.Unreachable);
        }
    }
}
