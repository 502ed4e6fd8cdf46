using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Positive/negative PID/service selection</summary>
    [Serializable]
    public enum SelectionMethod
    {
        /// <summary>Supplied item(s) must be forwarded (inclusive)</summary>
        Positive,
        /// <summary>Supplied item(s) may not be forwarded (exclusive)</summary>
        Negative
    }
}
