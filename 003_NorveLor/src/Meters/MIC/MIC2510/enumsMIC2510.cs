/*
 * Wire configurations for MIC-2510 insulation tests, numbered in order from 0 to 6.
 */
namespace NorveLor.Meters.MIC.MIC2510
{
    enum RisoWiresMIC2510
    {
        ISO2500_2WIRE = 0,
        ISO2500_3WIRE,
        ISO2500_4WIRE,
        ISO2500_5WIRE,
        GROUNDED_ISO2500_3WIRE,
        GROUNDED_ISO2500_4WIRE,
        GROUNDED_ISO2500_5WIRE,
    }
}
