/*
 * Recognises an MPI-508 version reply by decoding it as ASCII, checking the first six characters
 * and taking a four-character software version.
 */
namespace NorveLor.Meters {
    class MPI508Parser {
        public MeterBasicInformation ParseVersionFrame(byte[] data) {
            // Rejects frames under 14 bytes, so both Substring calls below stay in range.
            if (data.Length < 14)
                return null;
            MeterBasicInformation meterBasicInformation = new MeterBasicInformation();
            string dataAscii = System.Text.Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + dataAscii.ToString() + ": MPI-508");
            string meterName = dataAscii.Substring(0, 6);
            if (meterName != "MPI508")
                return null;
            meterBasicInformation.MeterName = dataAscii.Substring(0, 6);
            // Character 6 is skipped; characters 7 to 10 form the version.
            meterBasicInformation.SoftwareVersion = dataAscii.Substring(7, 4);
            return meterBasicInformation;
        }
    }
}
