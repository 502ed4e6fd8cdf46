using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>This interface specifies that elements that need to be resolved from component attributes</summary>
    public interface AttrResolutionType
    {
    }
}
