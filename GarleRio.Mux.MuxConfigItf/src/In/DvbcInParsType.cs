/*
 * Holds DVB-C input settings as a serializable value struct that implements TsInParsType. The
 * modulation type is fixed by the constructor, and the RF frequency stays writable.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{

    /// <summary>Input specific parameters for DVB-C</summary>
    [Serializable]
    public struct DvbcInParsType : TsInParsType
    {
        /// <summary>Gets the modulation type</summary>
        public ModType ModulationType { get; private set; }

        /// <summary>Gets/sets the RF-frequency</summary>
        public RfFrequencyType RfFrequency { get; set; }

        /// <summary>Constructor</summary>
        public DvbcInParsType(ModType modulationType, RfFrequencyType rfFrequency)
        {
            // The setter is private, so only this constructor can choose the modulation.
            ModulationType = modulationType;
            RfFrequency = rfFrequency;
        }
    }
}
