/*
 * DVB-S roll-off choices; only Rolloff_Auto is zero, so it is the default value.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBS roll-off</summary>
    [Serializable]
    public enum DvbsRolloff
    {
        Rolloff_Auto = 0,
        Rolloff_20pct = 1536,
        Rolloff_25pct = 1792,
        Rolloff_35pct = 2048
    }
}
