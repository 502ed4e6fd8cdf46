/*
 * DVB-T2 L1 modulations numbered 0 to 3, so the default is BPSK.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBT2 L1 modulation</summary>
    [Serializable]
    public enum Dvbt2L1Modulation
    {
        BPSK = 0,
        QPSK = 1,
        QAM16 = 2,
        QAM64 = 3
    }
}
