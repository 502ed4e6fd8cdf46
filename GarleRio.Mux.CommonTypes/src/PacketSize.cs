using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>188 or 204 bytes Transport Stream Packets</summary>
    [Serializable]
    public enum PacketSize
    {
        NotSupported = -1,
        Invalid = 0,
        Size188 = 2,
        Size204 = 3,
    }
}
