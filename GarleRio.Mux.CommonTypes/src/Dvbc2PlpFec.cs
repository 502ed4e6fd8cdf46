using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>DVBC2 PLP-specific data; FEC type</summary>
    [Serializable]
    public enum Dvbc2PlpFec
    {
        LDPC_16K = 0,
        LDPC_64K = 1
    }
}
