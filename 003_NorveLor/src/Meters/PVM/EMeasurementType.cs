/*
 * Measurement kinds for a PVM meter, valued 0 to 13 in order.
 */
namespace NorveLor.Meters.PVM
{
    internal enum EMeasurementType
    {
        uoc, uoc_irm, isc, isc_irm, risopv, rcont, clampdc_i, clampdc_p, clampdc_irm, clampac_i, clampac_p, clampac_irm, risoac, diode
    }
}
