using System;
using System.Text;

#nullable disable
namespace NorveLor.Meters;

internal class MRU106Parser
{
  /// <summary>
  /// The reply is nibble-encoded, so at least 26 raw bytes are required before decoding to the 13
  /// characters that the name and version take.
  /// </summary>
  public MeterBasicInformation ParseVersionFrame(byte[] data)
  {
    if (data.Length < 26)
      return (MeterBasicInformation) null;
    MeterBasicInformation version = new MeterBasicInformation();
    data = this.ConvertToSingleByteFormat(data, data.Length);
    string str = Encoding.ASCII.GetString(data);
    Program_Log.LogError("Search: " + str.ToString() + ": MRU-106");
    // The version reply must start with the text MRU-10X.
    if (str.Substring(0, 7) != "MRU-10X")
      return (MeterBasicInformation) null;
    version.MeterName = str.Substring(0, 7);
    version.SoftwareVersion = str.Substring(9, 4);
    return version;
  }

  /// <summary>
  /// Inverse of the double-byte format: joins pairs of nibbles into bytes, and the low byte drops
  /// any marker bit. An odd trailing byte is ignored.
  /// </summary>
  public byte[] ConvertToSingleByteFormat(byte[] data, int length)
  {
    byte[] bytes = new byte[length >> 1];
    for (int index = 0; index < bytes.Length; ++index)
      bytes[index] = BitConverter.GetBytes((int) data[index << 1] << 4 | (int) data[(index << 1) + 1])[0];
    return bytes;
  }
}
