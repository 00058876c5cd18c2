/*
 * Builds the MRU120HD version request: two command bytes with a CRC added, sent without nibble
 * splitting.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

#nullable disable
namespace NorveLor.Meters;

internal class MRU120HDCommandBuilder
{
  public DataFrame VersionFrame()
  {
    return new DataFrame(Crc.Add(new byte[2] { (byte)1, (byte)86 }), 18);
  }
}
