/*
 * Behaves as MRU120, identified as the MRU120HD model.
 */
#nullable disable
namespace NorveLor.Meters;

internal class MRU120HD : MRU120
{
  public MRU120HD() => this._model = Meter.MeterModel.MRU120HD;
}
