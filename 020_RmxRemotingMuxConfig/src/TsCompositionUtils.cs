using GarleRio.Mux.MuxConfigItf.Common;
using GarleRio.Mux.MuxConfigItf.Out;

namespace RmxRemotingMuxConfig {
    public class TsCompositionUtils {}
}
