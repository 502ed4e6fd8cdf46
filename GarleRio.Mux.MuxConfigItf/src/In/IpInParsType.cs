using GarleRio.Mux.CommonTypes;
using System.Runtime.InteropServices;
using System;

namespace GarleRio.Mux.MuxConfigItf.In
{

    /// <summary>Input specific parameters for IP</summary>
    [Serializable]
    public struct IpInParsType : TsInParsType
    {
        /// <summary>Gets/sets the IP-address</summary>
        public IpAddressType IpAddress { get; set; }

        /// <summary>Gets/sets the IP-portnumber</summary>
        public int IpPortNr { get; set; }

        /// <summary>Gets/sets the source-filter IP-address (for MPTS only)</summary>
        public IpAddressType SrcFltIpAddress { get; set; }

        /// <summary>Gets/sets the source-filter IP-portnumber (for MPTS only)</summary>
        public int SrcFltIpPortNr { get; set; }

        /// <summary>Gets the IP-protocol (for MPTS only)</summary>
        public IpProtocol Protocol { get; private set; }

        /// <summary>Gets the FEC-mode (for IP-TX only)</summary>
        public IpFecMode FecMode { get; private set; }

        /// <summary>When true, input TS allow variable-rate SPTX input</summary>
        public bool VarRateSptsSupport { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        /// <summary>Constructor</summary>
        public IpInParsType(IpAddressType ipAddress, int ipPortNr,
            IpAddressType srcFltIpAddress, int srcFltIpPortNr,
            IpProtocol protocol, IpFecMode fecMode,
            [MarshalAs(UnmanagedType.U1)] bool varRateSptsSupport)
        {
            IpAddress = ipAddress;
            IpPortNr = ipPortNr;
            SrcFltIpAddress = srcFltIpAddress;
            SrcFltIpPortNr = srcFltIpPortNr;
            Protocol = protocol;
            FecMode = fecMode;
            VarRateSptsSupport = varRateSptsSupport;
        }
    }
}
