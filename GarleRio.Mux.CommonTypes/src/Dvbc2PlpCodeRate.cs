/*
 * Lists DVB-C2 PLP code rates starting at 1, so the default zero matches no member.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBC2 PLP-specific data; code rate</summary>
    [Serializable]
    public enum Dvbc2PlpCodeRate
    {
        CR_2_3 = 1,
        CR_3_4 = 2,
        CR_4_5 = 3,
        CR_5_6 = 4,
        /// <summary>
        /// Takes 5 implicitly, one above CR_5_6.
        /// </summary>
        CR_8_9_OR_9_10
    }
}
