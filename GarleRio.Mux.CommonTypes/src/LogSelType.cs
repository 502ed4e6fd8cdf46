namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Logical Id selection type</summary>
    public interface LogSelType : ItemSelType
    {
        LogTsIdType LogTsId { get; }
    }
}
