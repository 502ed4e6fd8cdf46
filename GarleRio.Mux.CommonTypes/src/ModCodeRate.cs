/*
 * Code rates shared by ModCod settings across standards; every value is explicit and the numbering
 * is not contiguous.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ModCod code rate</summary>
    [Serializable]
    public enum ModCodeRate
    {
        /// <summary>
        /// The first seven rates take 0 to 6, so the default zero is CR_1_2.
        /// </summary>
        CR_1_2 = 0,
        CR_2_3 = 1,
        CR_3_4 = 2,
        CR_4_5 = 3,
        CR_5_6 = 4,
        CR_6_7 = 5,
        CR_7_8 = 6,

        // DVB-S only
        CR_1_4 = 7,
        CR_1_3 = 8,
        CR_2_5 = 9,
        CR_3_5 = 10,

        // DVB-T and DVB-C only
        CR_8_9 = 11, 
    

        /// <summary>
        /// CR_9_10 continues at 12, directly after CR_8_9.
        /// </summary>
        CR_9_10 = 12,
        /// <summary>
        /// Values 13 to 15 are unassigned; numbering resumes at 16 for the remaining rates through
        /// 37.
        /// </summary>
        CR_1_5 = 16,
        CR_2_9 = 17,
        CR_11_45 = 18,
        CR_4_15 = 19,
        CR_13_45 = 20,
        CR_14_45 = 21,
        CR_9_20 = 22,
        CR_7_15 = 23,
        CR_8_15 = 24,
        CR_11_20 = 25,
        CR_5_9 = 26,
        CR_26_45 = 27,
        CR_28_45 = 28,
        CR_23_36 = 29,
        CR_29_45 = 30,
        CR_31_45 = 31,
        CR_25_36 = 32,
        CR_32_45 = 33,
        CR_13_18 = 34,
        CR_11_15 = 35,
        CR_7_9 = 36,
        CR_77_90 = 37,
    }
}
