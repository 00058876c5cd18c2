namespace NorveLor.Meters
{
    /// <summary>
    /// A range of serial numbers of one model from the catalogue: the serial starts with the id
    /// and the number after it lies between from and to, both inclusive. For example id "AB",
    /// from "1000", to "1999" holds "AB1500".
    /// </summary>
    class SerialNumberRange
    {
        private string _id;
        private long _from;
        private long _to;

        public SerialNumberRange(string id, string from, string to)
        {
            _id = id;
            _from = long.Parse(from);
            _to = long.Parse(to);
        }

        public bool IsSerialInRange(string serialNumber)
        {
            long number;
            if (serialNumber == null || !serialNumber.StartsWith(_id) || !long.TryParse(serialNumber.Substring(_id.Length), out number))
            {
                return false;
            }
            return number >= _from && number <= _to;
        }
    }
}
