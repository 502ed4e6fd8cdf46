using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>OFDM bandwidth</summary>
    /// <remarks>The enum values are OFDM specific</remarks>
    [Serializable]
    public enum OfdmBandwidth
    {
        BW_5MHZ = 1,
        BW_6MHZ = 2,
        BW_7MHZ = 3,
        BW_8MHZ = 4
    }
}
