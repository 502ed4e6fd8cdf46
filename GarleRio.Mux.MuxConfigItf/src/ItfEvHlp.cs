using System;

namespace GarleRio.Mux.MuxConfigItf
{
    // Namespace documentation.
    class NamespaceDoc
    { 
        // Summary text for namespace must be assigned to an element in the namespace.
        /// <summary>
        /// This is the DTAPI-Mux library, for GarleRio digital2ip, digital2digital and digital2rf.
        /// Full documentation is available in  the 'Multiplexer management interface library.pdf'.
        /// </summary>
        // The text below is not used for the generation of the documentation.
        // It the summary text of the 'NamespaceDoc' class.
    }     

    #region class DTAPI Mux event arguments
    /// <summary>Inidicate successful config change</summary>
    /// <remarks>
    /// <para>Interface topic: 
    /// <link topic="{014d893e-2834-494b-ba93-221698ac918a}">.NET and COM events.</link></para>
    /// </remarks>
    /// <include file='XmlDoc\DtapiMux.xml' path='//DtapiMux/evDoc_1[@class="MuxConfigChangedEventArgs"]'/>
    [Serializable()]
    public class MuxConfigChangedEventArgs : EventArgs
    {
        private int m_VersionNr;

        /// <summary>
        /// Version number of event.
        /// </summary>
        public int VersionNr
        {
            get { return this.m_VersionNr; }
            set { this.m_VersionNr = value; }
        }
    }

    /// <summary>Inidicate error during config change</summary>
    /// <remarks>
    /// <para>Interface topic: 
    /// <link topic="{014d893e-2834-494b-ba93-221698ac918a}">.NET and COM events.</link></para>
    /// </remarks>
    /// <include file='XmlDoc\DtapiMux.xml' path='//DtapiMux/evDoc_1[@class="MuxConfigChangedEventArgs"]'/>
    [Serializable()]
    public class MuxConfigErrorEventArgs : EventArgs
    {
        private int m_VersionNr;

        /// <summary>
        /// Version number of event.
        /// </summary>
        public int VersionNr
        {
            get { return this.m_VersionNr; }
            set { this.m_VersionNr = value; }
        }
    }
    #endregion

    /// <summary>The class to wrap the event handling of the DtapiMux.</summary>
    /// <remarks>
    /// <para>Interface topic: 
    /// <link topic="{014d893e-2834-494b-ba93-221698ac918a}">.NET and COM events.</link></para>
    /// </remarks>
    public class MuxConfigChangedWrapper: MarshalByRefObject
    {
        /// <summary>
        /// Member event based on a normal delegate.
        /// Used only for in .NET only scenario.
        /// </summary>
        public event MuxConfigChangedHandler MuxConfigChangedLocally;

        /// <summary>
        /// Event handler wrapper for a remote event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LocallyHandleMuxConfigChanged(object sender,
                                               MuxConfigChangedEventArgs e)
        {
            MuxConfigChangedHandler handler = this.MuxConfigChangedLocally;
            if (handler != null)
                handler(sender, e);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    } // MuxConfigChangedWrapper

    /// <summary>The class to wrap the event handling of the DtapiMux.</summary>
    /// <remarks>
    /// <para>Interface topic: 
    /// <link topic="{014d893e-2834-494b-ba93-221698ac918a}">.NET and COM events.</link></para>
    /// </remarks>
    public class MuxConfigErrorWrapper : MarshalByRefObject
    {
        /// <summary>
        /// Member event based on a normal delegate.
        /// Used only for in .NET only scenario.
        /// </summary>
        public event MuxConfigErrorHandler MuxConfigErrorLocally;

        /// <summary>
        /// Event handler wrapper for a remote event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LocallyHandleMuxConfigError(object sender,
                                               MuxConfigErrorEventArgs e)
        {
            MuxConfigErrorHandler handler = this.MuxConfigErrorLocally;
            if (handler != null)
                handler(sender, e);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    } // MuxConfigErrorWrapper

    /// <summary>
    /// Helper to simplify the access of the events provided by the DtapiMux.
    /// </summary>
    /// <remarks>
    /// <para>Interface topic: 
    /// <link topic="{014d893e-2834-494b-ba93-221698ac918a}">.NET and COM events.</link></para>
    /// </remarks>
    public class MuxConfigHelper
    {
        /// <summary>
        /// Helper to register the current config changed events handler.
        /// </summary>
        /// <param name="muxConfigs"></param>
        /// <param name="evHandler"></param>
        public static void RegisterCurrentConfigChangedEventHandler(IMuxConfigs muxConfigs,
                                                             MuxConfigChangedHandler evHandler)
        {
            MuxConfigChangedWrapper wrapper = new MuxConfigChangedWrapper();
            wrapper.MuxConfigChangedLocally += evHandler;
            muxConfigs.CurrentConfigChanged += new
                MuxConfigChangedHandler(wrapper.LocallyHandleMuxConfigChanged);
        }

        /// <summary>
        /// <para>Helper to register the current config error events handler.</para>
        /// </summary>
        /// <param name="muxConfigs"></param>
        /// <param name="evHandler"></param>
        public static void RegisterCurrentConfigErrorEventHandler(IMuxConfigs muxConfigs,
                                                            MuxConfigErrorHandler evHandler)
        {
            MuxConfigErrorWrapper wrapper = new MuxConfigErrorWrapper();
            wrapper.MuxConfigErrorLocally += evHandler;
            muxConfigs.CurrentConfigError += new
                MuxConfigErrorHandler(wrapper.LocallyHandleMuxConfigError);
        }
    } // MuxConfigHelper
        
} // namespace GarleRio.Mux.MuxConfigItf
