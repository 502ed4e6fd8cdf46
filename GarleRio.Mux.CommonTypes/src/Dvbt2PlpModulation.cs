/*
 * DVB-T2 PLP modulations numbered 1 to 4; QAM16 is 2 here but 1 in Dvbc2PlpModulation.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBT2 PLP-specific data; modulation</summary>
    [Serializable]
    public enum Dvbt2PlpModulation
    {
        QPSK = 1,
        QAM16 = 2,
        QAM64 = 3,
        QAM256 = 4
    }
}
