/*
 * DVB-T2 guard intervals numbered 0 to 6 in ascending fraction, so 19/256 sits between 1/16 and
 * 1/8.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>
    /// DVBT2 Guard Interval
    /// </summary>
    [Serializable]
    public enum Dvbt2GuardInterval
    {
        G_1_128 = 0,
        G_1_32 = 1,
        G_1_16 = 2,
        G_19_256 = 3,
        G_1_8 = 4,
        G_19_128 = 5,
        G_1_4 = 6
    }
}
