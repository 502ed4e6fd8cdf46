namespace GarleRio.Mux.CommonTypes
{
    /// <summary>QAM-B interleaving</summary>
    /// <remarks>The enum values are QAM-B specific</remarks>
    /// <seealso cref="J83Annex"/>
    public enum QambInterleaving
    {
        // Annex A, Null interleaving
        Null = 0x00,

        // Annex A, In-depth interleaving
        I128_J1D = 0x01,

        //-----------------------------
        // Annex B and C, Fast interleaving

        // I=128, J=1
        I128_J1 = 0x00, 

        // I=32, J=4
        I32_J4 = 0x05,

        // I=64, J=2
        I64_J2 = 0x03, 

        // I=8, J=16
        I8_J16 = 0x09,

        // I=16, J=8
        I16_J8 = 0x07,

        // I=128, J=2
        I128_J2 = 0x02,

        // I=128, J=4
        I128_J4 = 0x06,

        // I=128, J=5
        I128_J5 = 0x08,
        
        // I=128, J=6
        I128_J6 = 0x0A,

        // I=128, J=7
        I128_J7 = 0x0C,

        // I=128, J=8
        I128_J8 = 0x0E,

        // I=128, J=3
        I128_J3 = 0x04, 
    }
}
