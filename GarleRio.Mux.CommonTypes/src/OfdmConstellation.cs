using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>OFDM constellation</summary>
    /// <remarks>The enum values are ISDB-T specific.
    /// </remarks>
    [Serializable]
    public enum OfdmConstellation
    {
        QPSK = 0x10,
        QAM16 = 0x20,
        QAM64 = 0x30
    }
}
