/*
 * ISDB-T B-type values 0 to 2, so the default is Tv.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ISDB-T B-type</summary>
    [Serializable]
    public enum IsdbtBType
    {
        Tv = 0,
        Rad1 = 1,
        Rad3 = 2
    }
}
