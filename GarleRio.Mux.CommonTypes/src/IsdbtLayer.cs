using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ISDB-T TS layer bit flags</summary>
    [Serializable]
    public enum IsdbtLayer
    {
        Undefined = -1,
        None = 0,
        A = 1,
        B = 2,
        C = 4
    }
}
