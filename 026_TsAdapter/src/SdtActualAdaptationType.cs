using GarleRio.Mux.CommonTypes;

namespace TsAdapter
{
    /// <summary>Service adaptation of a field of the SDT actual's service loop</summary>
    public interface SdtActualAdaptationType : SvcAdaptationType
    {
    }
}
