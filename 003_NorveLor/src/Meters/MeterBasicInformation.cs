/*
 * Plain holder for what a version search learns about a meter: versions, name, serial number and a
 * few connection details. Meter's search callbacks take it from a parser's reply. They then add a
 * name and, on some paths, an old-software flag from MetersXmlHandler, and for some models set the
 * serial number in a later exchange.
 */
namespace NorveLor.Meters
{
    public class MeterBasicInformation
    {
        private string _softwareVersion;

        private string _hardwareVersion;

        private string _meterName;

        private string _serialNumber;

        private string _pinCode;

        private string _ipAddress;

        private string _disc;

        private bool _OldSoftwareVersion;

        private bool _isBarcode;

        /// <summary>
        /// Compared with "C" by Meter's MRU200 search to choose which model's software list the
        /// version is checked against.
        /// </summary>
        private string _BoardVer;

        public string SoftwareVersion
        {
            get { return _softwareVersion; }
            set { _softwareVersion = value; }
        }

        public string HardwareVersion
        {
            get { return _hardwareVersion; }
            set {  _hardwareVersion = value; }
        }
       
        public string MeterName
        {
            get { return _meterName; }
            set {  _meterName = value; }
        }
      
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
       
        public string PinCode
        {
            get { return _pinCode; }
            set { _pinCode = value; }
        }

        public string IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public string Disc
        {
            get { return _disc; }
            set { _disc = value; }
        }

        /// <summary>
        /// Set from MetersXmlHandler.CheckSoftwareVersion. The PVM1020/PVM1021 Bluetooth search
        /// requests a serial number only when this flag is false.
        /// </summary>
        public bool OldSoftwareVersion
        {
            get { return _OldSoftwareVersion; }
            set { _OldSoftwareVersion = value; }
        }

        public bool IsBarcode
        {
            get { return _isBarcode; }
            set { _isBarcode = value; }
        }

        public string BoardVer
        {
            get { return _BoardVer; }
            set { _BoardVer = value; }
        }
    }
}
