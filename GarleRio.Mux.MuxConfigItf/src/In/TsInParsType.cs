namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Input-type specific parameters (DvbcInParsType, FileInParsType, ...)</summary>
    public interface TsInParsType
    {
    }

    /// <summary>Mode of time correction of an input TS</summary>
    public interface TsTimeCorrectionType
    {
    }

    /// <summary>No time correction</summary>
    [System.Serializable]
    public struct TsTimeCorrectionNone : TsTimeCorrectionType
    {
    }
}
