using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>OFDM transmission mode</summary>
    /// <remarks>The enumeration values are DVBT-specific</remarks>
    [Serializable]
    public enum OfdmTransmissionMode
    {
        TM_2K = 1 << 16,
        TM_4K = 2 << 16,
        TM_8K = 3 << 16
    }
}
