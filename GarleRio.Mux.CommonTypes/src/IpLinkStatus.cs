using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Physical IP link status status</summary>
    [Serializable]
    public enum IpLinkStatus
    {
        /// <summary>Link status not supported by hardware</summary>
        NotSupported = -1,

        /// <summary>Link is up</summary>
        LinkOk = 0,

        /// <summary>Link is down</summary>
        LinkDown = 1
    }
}
