/*
 * Recognises an MRU120HD version reply: at least 14 raw ASCII bytes, name in characters 0 to 7,
 * software version in characters 9 to 12; anything else yields null.
 */
using System.Text;

#nullable disable
namespace NorveLor.Meters;

internal class MRU120HDParser
{
  public MeterBasicInformation ParseVersionFrame(byte[] data)
  {
    if (data.Length < 14)
      return (MeterBasicInformation) null;
    MeterBasicInformation version = new MeterBasicInformation();
    string str = Encoding.ASCII.GetString(data);
    Program_Log.LogError("Search: " + str.ToString() + ": MRU-120HD");
    if (!(str.Substring(0, 8) == "MRU120HD"))
      return (MeterBasicInformation) null;
    version.MeterName = str.Substring(0, 8);
    version.SoftwareVersion = str.Substring(9, 4);
    return version;
  }
}
