/*
 * DVB-C2 PLP modulations numbered 1 to 5, so the default zero matches no member.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBC2 PLP-specific data; modulation</summary>
    [Serializable]
    public enum Dvbc2PlpModulation
    {
        QAM16 = 1,
        QAM64 = 2,
        QAM256 = 3,
        QAM1024 = 4,
        QAM4096 = 5
    }
}
