using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>
    /// Possible Peak to Average Power Ratio values for DVBT2
    /// </summary>
    [Serializable]
    public enum Dvbt2Papr
    {
        None = 0,
        Ace = 1,
        Tr = 2,
        AceTr = 3,
    }
}
