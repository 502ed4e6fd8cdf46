using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Indicates a situation where the (physical) input/output rate is too low for the 
    /// front-end to run at the requested (DVB) modulation transport rate
    /// </summary>
    [Serializable]
    public enum RateStatus
    {
        /// <summary>Rate status not supported by hardware</summary>
        NotSupported = -1,
        /// <summary>Physical transport rate too low</summary>
        RateTooLow = 0,
        /// <summary>Ok</summary>
        RateOk = 1
    }
}
