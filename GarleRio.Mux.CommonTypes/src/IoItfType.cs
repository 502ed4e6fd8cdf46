using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>I/O Type</summary>
    [Serializable]
    public enum IoItfType
    {
        /// <summary>TS source without IO capabilities or unknown/invalid IO type</summary>
        None = 0,

        /// <summary>Generic/automatic Transport Stream input</summary>
        In,

        /// <summary>Generic/automatic Transport Stream output</summary>
        Out,

        /// <summary>ASI input</summary>
        AsiIn = 5,

        /// <summary>ASI output</summary>
        AsiOut = 6,

        /// <summary>ATSC input</summary>
        AtscIn = 9,

        /// <summary>ATSC output</summary>
        AtscOut = 10,

        /// <summary>SPI input</summary>
        SpiIn = 13,

        /// <summary>SPI output</summary>
        SpiOut = 14,

        /// <summary>DMB-TH output</summary>
        DmbthOut = 18,

        /// <summary>DVB-C input</summary>
        DvbcIn = 21,

        /// <summary>DVB-C output</summary>
        DvbcOut = 22, 
        
        /// <summary>QAM-B input</summary>
        QambIn = 25,

        /// <summary>QAM-B output</summary>
        QambOut = 26,

        /// <summary>QAM-C input</summary>
        QamcIn = 29,

        /// <summary>QAM-C output</summary>
        QamcOut = 30,

        /// <summary>DVB-C2 input</summary>
        Dvbc2In = 33,

        /// <summary>DVB-C2 output</summary>
        Dvbc2Out = 34,

        /// <summary>DVB-H output</summary>
        DvbhOut = 38,

        /// <summary>DVB-S input</summary>
        DvbsIn = 41,

        /// <summary>DVB-S output</summary>
        DvbsOut = 42,

        /// <summary>DVB-S2 input</summary>
        Dvbs2In = 45,

        /// <summary>DVB-S2 output</summary>
        Dvbs2Out = 46,

        /// <summary>DVB-S2X output</summary>
        Dvbs2XOut = 50,

        /// <summary>DVB-T input</summary>
        DvbtIn = 53,

        /// <summary>DVB-T output</summary>
        DvbtOut = 54,

        /// <summary>DVB-T2 input</summary>
        Dvbt2In = 57,

        /// <summary>DVB-T2 output</summary>
        Dvbt2Out = 58,

        /// <summary>Transport Stream over IP input</summary>
        TsIpIn = 61,

        /// <summary>Transport Stream over IP output</summary>
        TsIpOut = 62,

        /// <summary>ISDB-S output</summary>
        IsdbsOut = 66,

        /// <summary>ISDB-T output</summary>
        IsdbtOut = 70,

        /// <summary>Transport Stream file input</summary>
        TsFileIn = 73,

        /// <summary>ADTB-T output</summary>
        AdtbtOut = 78,

        /// <summary>A/V Encoder input</summary>
        AvEncIn = 81,
    }
}
