using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Input specific parameters for DVB-C2</summary>
    [Serializable]
    public struct Dvbc2InParsType : TsInParsType
    {
        /// <summary>Gets the RF bandwidth</summary>
        public Dvbc2Bandwidth Bandwidth { get; private set; }

        /// <summary>Gets/sets the PLP ID</summary>
        public int PlpId { get; set; }

        /// <summary>Gets/sets the RF-frequency</summary>
        public RfFrequencyType RfFrequency { get; set; }

        /// <summary>Constructor</summary>
        public Dvbc2InParsType(Dvbc2Bandwidth bandwidth, int plpId, RfFrequencyType rfFrequency)
        {
            Bandwidth = bandwidth;
            PlpId = plpId;
            RfFrequency = rfFrequency;
        }
    }
}
