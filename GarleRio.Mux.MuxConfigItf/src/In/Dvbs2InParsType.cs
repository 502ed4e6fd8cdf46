/*
 * Holds DVB-S2 satellite input settings as a serializable value struct that implements
 * TsInParsType: RF frequency, LNB power, the 22 kHz tone and polarisation. The boolean accessors
 * and constructor parameters are marshalled as one-byte U1 values instead of the default four-byte
 * Win32 BOOL.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Input specific parameters for DVB-S2</summary>
    [Serializable]
    public struct Dvbs2InParsType : TsInParsType
    {
        /// <summary>Gets/sets the RF-frequency</summary>
        public RfFrequencyType RfFrequency { get; set; }

        /// <summary>If true, LNB power is enabled</summary>
        public bool LnbEnable { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        /// <summary>If true, 22kHz tone is enabled</summary>
        public bool LnbTone { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        /// <summary>LNB polarisation</summary>
        public Polarisation LnbPolarisation { get; private set; }

        /// <summary>Constructor</summary>
        public Dvbs2InParsType(RfFrequencyType rfFrequency,
            [MarshalAs(UnmanagedType.U1)] bool lnbEnable,
            [MarshalAs(UnmanagedType.U1)] bool lnbTone,
            Polarisation lnbPolarisation)
        {
            RfFrequency = rfFrequency;
            LnbEnable = lnbEnable;
            LnbTone = lnbTone;
            // Polarisation has a private setter, so it can be chosen only here.
            LnbPolarisation = lnbPolarisation;
        }
    }
}
