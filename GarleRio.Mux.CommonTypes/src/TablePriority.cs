using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Table priority</summary>
    [Serializable]
    public enum TablePriority
    {
        /// <summary>High priority</summary>
        High,

        /// <summary>Normal</summary>
        Normal,

        /// <summary>Low priority</summary>
        Low
    }
}
