using GarleRio.Mux.MuxConfigItf.Out;

namespace RmxRemotingMuxConfig {
    public class SvcAdaptationUtils {}
}
