/*
 * Item selection that adds a PID range bounded by MinPid and MaxPid.
 */
namespace GarleRio.Mux.CommonTypes
{
    /// <summary>PID selection type</summary>
    public interface PidSelType : ItemSelType
    {
        PidType MinPid { get; }
        PidType MaxPid { get; }
    }
}
