using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Transmission mode determines the number of RS-parity bytes</summary>
    /// <remarks>Enum values follow ASI standard
    /// </remarks>
    [Serializable]
    public enum TxMode
    {
        /// <summary>188 byte packets, no parity byte</summary>
        Tm188 = 0x11,

        /// <summary>204 byte packets, 16 Reed-Solomon parity bytes</summary>
        /// <remarks>Also termed RS-16</remarks>
        TmAdd16 = 0x14
    }
}
