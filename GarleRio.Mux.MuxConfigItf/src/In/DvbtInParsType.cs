using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Input specific parameters for DVB-T</summary>
    [Serializable]
    public struct DvbtInParsType : TsInParsType
    {
        /// <summary>Gets the RF-bandwidth</summary>
        public OfdmBandwidth Bandwidth { get; private set; }

        /// <summary>Gets/sets the RF-frequency</summary>
        public RfFrequencyType RfFrequency { get; set; }

        /// <summary>If true, the antenna power is enabled</summary>
        public bool AntPower { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        /// <summary>Constructor</summary>
        public DvbtInParsType(OfdmBandwidth bandwidth, RfFrequencyType rfFrequency,
            [MarshalAs(UnmanagedType.U1)] bool antPower)
        {
            Bandwidth = bandwidth;
            RfFrequency = rfFrequency;
            AntPower = antPower;
        }
    }
}
