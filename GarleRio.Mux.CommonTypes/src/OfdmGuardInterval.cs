using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>OFDM guard interval</summary>
    /// <remarks>The enum values are DVBT2-specific</remarks>
    [Serializable]
    public enum OfdmGuardInterval
    {
        G_1_32 = 0x0100,
        G_1_16 = 0x0200,
        G_1_8 = 0x0300,
        G_1_4 = 0x0400
    }
}
