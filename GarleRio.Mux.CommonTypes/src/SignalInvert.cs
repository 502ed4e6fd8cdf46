using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Signal invert flag</summary>
    [Serializable]
    public enum SignalInvert
    {
        /// <summary>Signal invert not supported by hardware</summary>
        NotSupported = -1,

        /// <summary>Normal signal</summary>
        Normal = 0,

        /// <summary>Inverted signal</summary>
        Invert = 1
    }
}
