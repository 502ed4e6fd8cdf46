using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Flags to indicate which invalid byte counts are missing</summary>
    [Serializable]
    public enum InvalidBytes
    {
        /// <summary>Invalid bytes not supported by hardware</summary>
        NotSupported = -1,
        /// <summary>All invalid byte counts are present</summary>
        None = 0,
        /// <summary>16 byte-counts are missing</summary>
        Invalid16 = 1,
        /// <summary>17 or more byte-counts are missing</summary>
        InvalidOther = 2
    }
}
