/*
 * ISDB-T code rates numbered 0 to 4, so the default is CR_1_2.
 */
namespace GarleRio.Mux.CommonTypes
{
    /// <summary>ISDB-T TS code rate</summary>
    public enum IsdbtCodeRate
    {
        CR_1_2 = 0,
        CR_2_3 = 1,
        CR_3_4 = 2,
        CR_5_6 = 3,
        CR_7_8 = 4,
    }
}
