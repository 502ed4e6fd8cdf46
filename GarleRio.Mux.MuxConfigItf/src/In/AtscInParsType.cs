/*
 * Holds ATSC input settings as a serializable value struct that implements TsInParsType. Its only
 * setting is the RF frequency, which stays writable after construction.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
     /// <summary>Input specific parameters for ATSC</summary>
    [Serializable]
    public struct AtscInParsType : TsInParsType
    {
        /// <summary>Gets/sets the RF-frequency</summary>
        public RfFrequencyType RfFrequency { get; set; }

        /// <summary>Constructor</summary>
        public AtscInParsType(RfFrequencyType rfFrequency)
        {
            RfFrequency = rfFrequency;
        }
    }
}
