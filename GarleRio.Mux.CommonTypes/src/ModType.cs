/*
 * Modulation types for ModCod settings, grouped by standard; values are explicit, do not follow
 * declaration order, and Dvbs_QPSK holds zero, so it is the default.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ModCod modulation type</summary>
    [Serializable]
    public enum ModType
    {
        // DVB-S
        Dvbs_QPSK = 0,
        Dvbs_BPSK = 1,

        // DVB-C, DVB-T, DVB-T2 and ISDB-T
        QAM_AUTO = 54,
        /// <summary>
        /// QAM16 to QAM256 take 4 to 8 while QAM_AUTO above is 54, so value order differs from
        /// declaration order.
        /// </summary>
        QAM16 = 4,
        QAM32 = 5,
        QAM64 = 6,
        QAM128 = 7,
        QAM256 = 8,

        // ATSC
        Atsc = 10,

        // DVB-C2
        Dvbc2 = 52,

        // DVB-T
        Dvbt = 9, 

        // DVB-T2
        Dvbt2 = 11, 

        // ISDB-T
        Isdbt = 12, 

        // DVB-S2, DVB-S2X
        Dvbs2_QPSK = 32,
        Dvbs2_8PSK = 33,
        Dvbs2_16APSK = 34,
        Dvbs2_32APSK = 35,
        /// <summary>
        /// DVB-S2X entries start at 60, leaving a gap after Dvbs2_32APSK at 35.
        /// </summary>
        Dvbs2X_8APSK_L = 60,
        Dvbs2X_16APSK_L = 61,
        Dvbs2X_32APSK_L = 62,
        Dvbs2X_64APSK = 63,
        Dvbs2X_64APSK_L = 64,
        Dvbs2X_128APSK = 65,
        Dvbs2X_256APSK = 66,
        Dvbs2X_256APSK_L = 67,

        // DMB-TH
        Dmbth = 48,

        // ADTB-T
        Adtbt = 49
    }
}
