using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Input specific parameters for DVB-T2</summary>
    [Serializable]
    public struct Dvbt2InParsType : TsInParsType
    {
        /// <summary>Gets the RF bandwidth</summary>
        public Dvbt2Bandwidth Bandwidth { get; private set; }

        /// <summary>Gets/sets the PLP ID</summary>
        public int PlpId { get; set; }

        /// <summary>Gets/sets the RF-frequency</summary>
        public RfFrequencyType RfFrequency { get; set; }   

        /// <summary>Constructor</summary>
        public Dvbt2InParsType(Dvbt2Bandwidth bandwidth, int plpId, RfFrequencyType rfFrequency)
        {
            Bandwidth = bandwidth;
            PlpId = plpId;
            RfFrequency = rfFrequency;
        }
    }
}
