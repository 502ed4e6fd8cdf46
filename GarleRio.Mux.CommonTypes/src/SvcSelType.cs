/*
 * Item selection that adds a single service identifier, SvcId.
 */
namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Service selection type</summary>
    public interface SvcSelType : ItemSelType
    {
        SvcIdType SvcId { get; }
    }
}
