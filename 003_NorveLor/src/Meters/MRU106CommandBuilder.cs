/*
 * Builds the MRU106 version request: the command byte plus CRC, each byte split into high and low
 * nibbles, the first marked by its top bit.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Threading;

#nullable disable
namespace NorveLor.Meters;

internal class MRU106CommandBuilder
{
  public DataFrame VersionFrame()
  {
    Thread.Sleep(50);
    byte[] data = Crc.Add(new byte[1]{ (byte) 86 });
    byte[] responseSize = this.ConvertToDoubleByteFormat(data);
    return new DataFrame(responseSize, 36);
  }

  private byte[] ConvertToDoubleByteFormat(byte[] data)
  {
    byte[] numArray = new byte[data.Length << 1];
    for (int index = 0; index < data.Length; ++index)
    {
      // For 86 (0x56) at index 0 this gives 0x85, then 0x06.
      numArray[index << 1] = (byte) ((uint) data[index] >> 4 | (index == 0 ? 128U : 0U));
      numArray[(index << 1) + 1] = (byte) ((uint) data[index] & 15U);
    }
    return numArray;
  }
}
