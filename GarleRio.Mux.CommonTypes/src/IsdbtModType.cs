/*
 * ISDB-T modulations numbered 0 to 3, so the default zero is DQPSK.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ISDB-T TS modulation</summary>
    [Serializable]
    public enum IsdbtModType
    {
        DQPSK = 0,
        QPSK = 1,
        QAM16 = 2,
        QAM64 = 3
    }
}
