/*
 * ISDB-S modulation and code rate pairs numbered 1 to 7, plus MC_NOT_ALLOC at 15; zero names none.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ISDB-S Modulation and code rate</summary>
    [Serializable]
    public enum IsdbsModCod
    {
        MC_BPSK_1_2 = 1,
        MC_QPSK_1_2 = 2,
        MC_QPSK_2_3 = 3,
        MC_QPSK_3_4 = 4,
        MC_QPSK_5_6 = 5,
        MC_QPSK_7_8 = 6,
        MC_8PSK_2_3 = 7,
        MC_NOT_ALLOC = 15
    }
}
