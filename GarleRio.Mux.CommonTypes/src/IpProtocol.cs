using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Transport Stream payload types</summary>
    [Serializable]
    public enum IpProtocol
    {
        /// <summary>Standard transport stream over UDP protocol</summary>
        Udp,

        /// <summary>Transport Stream over RTP over UDP protocol SMPTE2022-2-1998 </summary>
        Rtp,

        /// <summary>Same as UDP when FEC is disabled, same as <see cref="Rtp"/> when FEC is enabled.</summary>
        Auto,
    }
}
