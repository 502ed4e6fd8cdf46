/*
 * Callback contract RoMuxApp calls to get or set the startup config and shut down.
 */
using System;
using System.Runtime.Remoting;

namespace RmxRemotingMuxApp
{
    public interface IRoCbMuxApp
    {
        String MaiGetStartupConfig();
        void MaiSetStartupConfig(String filename);
        Boolean MaiShutdown();
    }
}
