namespace NorveLor.Meters.MIC.MIC2510
{
    enum RisoWiresMIC2510
    {
        WIRE_2WIRE = 0,
        ISO2500_3WIRE,
        ISO2500_4WIRE,
        ISO2500_5WIRE,
        GROUNDED_ISO2500_3WIRE,
        GROUNDED_ISO2500_4WIRE,
        GROUNDED_ISO2500_5WIRE,
    }

    /// <summary>
    /// Zero-based declaration order gives AB1_AB2 = 0 and PI_DAR = 1.
    /// </summary>
    enum FAC
    {
        AB1_AB2 = 0,
        PI_DAR,
    }

    enum Result_Temp_Scale
    {
        C = 0,
        F,
    };

}
