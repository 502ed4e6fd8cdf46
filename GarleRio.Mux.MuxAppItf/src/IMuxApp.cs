using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxAppItf
{
    /// <summary>State of the multiplexer application</summary>
    [Serializable]
    public enum MuxState
    {
        /// <summary>Not multiplexing (not started, or no configuration)</summary>
        Stopped,
        /// <summary>Multiplexing</summary>
        Running,
        /// <summary>Multiplexing failed</summary>
        Error,
        /// <summary>Stopping or shutting down</summary>
        Stopping
    }

    /// <summary>Arguments of the MuxStateChanged event</summary>
    [Serializable]
    public class MuxStateChangedEventArgs : EventArgs
    {
        private MuxState m_State;

        /// <summary>The new state</summary>
        public MuxState State
        {
            get { return m_State; }
            set { m_State = value; }
        }
    }

    public delegate void MuxStateChangedHandler(object sender, MuxStateChangedEventArgs e);

    /// <summary>The multiplexer application as other programs reach it</summary>
    public interface IMuxApp
    {
        /// <summary>Raised when the state of the application changes</summary>
        event MuxStateChangedHandler MuxStateChanged;

        /// <summary>True while the application can be reached</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsAlive();

        /// <summary>The object implementing the given interface (IMuxConfigs, ITsInfo, ITsFilePlayer); null if there is none</summary>
        object GetMuxItf(Type itfType);

        /// <summary>The state of the application</summary>
        MuxState GetState();

        /// <summary>Shut the application down</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool Shutdown();

        /// <summary>Set the configuration file the application starts with</summary>
        void SetStartupConfig(string filename);

        /// <summary>The configuration file the application starts with</summary>
        string GetStartupConfig();
    }
}
