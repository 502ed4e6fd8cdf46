/*
 * ISDB-T transmission modes 1 to 3, so the default zero names no member.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ISDB-T TS transmission mode</summary>
    [Serializable]
    public enum IsdbtTmMode
    {
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
    }
}
