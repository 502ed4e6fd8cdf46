/*
 * DVB-T2 bandwidth modes numbered 0 to 5, so the default value is BW_1_7MHZ.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>
    /// DVBT2 Bandwidth modes
    /// </summary>
    [Serializable]
    public enum Dvbt2Bandwidth
    {
        BW_1_7MHZ = 0,
        BW_5MHZ = 1,
        BW_6MHZ = 2,
        BW_7MHZ = 3,
        BW_8MHZ = 4,
        BW_10MHZ = 5
    }
}
