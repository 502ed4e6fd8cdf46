/*
 * ISDB-T guard intervals 0 to 3, smallest fraction first.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ISDB-T TS guard</summary>
    [Serializable]
    public enum IsdbtGuard
    {
        G_1_32 = 0,
        G_1_16 = 1,
        G_1_8 = 2,
        G_1_4 = 3
    }
}
