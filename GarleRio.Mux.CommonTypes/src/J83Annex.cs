using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>
    /// QAM-B annex
    /// </summary>
    [Serializable]
    public enum J83Annex
    {
        A = 2,
        B = 3,
        C = 1,
    }
}
