/*
 * DVB-T2 PLP code rates numbered from 0; CR_2_3 is 2 here but 1 in Dvbc2PlpCodeRate.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBT2 PLP-specific data; code rate</summary>
    [Serializable]
    public enum Dvbt2PlpCodeRate
    {
        CR_1_2 = 0,
        CR_3_5 = 1,
        CR_2_3 = 2,
        CR_3_4 = 3,
        CR_4_5 = 4,
        CR_5_6 = 5
    }
}
