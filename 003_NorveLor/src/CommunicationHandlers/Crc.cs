namespace NorveLor.CommunicationHandlers
{
    /// <summary>
    /// Two-byte frame check, CRC-16/CCITT-FALSE (polynomial 0x1021, start 0xFFFF, no reflection,
    /// no final XOR). The check is appended low byte first, the order the security codes use.
    /// </summary>
    static class Crc
    {
        public static uint Calculate(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (uint)data[i] << 8;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
                }
            }
            return crc;
        }

        /// <summary>
        /// Returns a new array: the data followed by its two check bytes.
        /// </summary>
        public static byte[] Add(params byte[] data)
        {
            uint crc = Calculate(data, 0, data.Length);
            byte[] frame = new byte[data.Length + 2];
            data.CopyTo(frame, 0);
            frame[data.Length] = (byte)(crc & 0xFF);
            frame[data.Length + 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>
        /// True when the last two bytes are the check of the bytes before them.
        /// </summary>
        public static bool Check(byte[] frame)
        {
            if (frame == null || frame.Length < 3)
            {
                return false;
            }
            uint crc = Calculate(frame, 0, frame.Length - 2);
            return frame[frame.Length - 2] == (byte)(crc & 0xFF) && frame[frame.Length - 1] == (byte)(crc >> 8);
        }
    }
}
