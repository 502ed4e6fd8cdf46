namespace GarleRio.Mux.MuxConfigItf.Out
{
    /// <summary>Output-type specific parameters (AsiOutParsType, IpOutParsType, ...)</summary>
    public interface TsOutParsType
    {
    }

    /// <summary>Selection of the PCR stream of a service</summary>
    public interface PcrStreamSelType
    {
    }

    /// <summary>Keep the PCR stream the service has</summary>
    [System.Serializable]
    public struct KeepPcrSelType : PcrStreamSelType
    {
    }
}
