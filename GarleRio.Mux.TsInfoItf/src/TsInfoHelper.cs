using System;

namespace GarleRio.Mux.TsInfoItf
{
    public class TsInfoChangedWrapper : MarshalByRefObject
    {
        public event TsInfoChangedHandler TsInfoChangedLocally;

        public void LocallyHandleTsInfoChanged(object sender, TsInfoChangedEventArgs e)
        {
            TsInfoChangedHandler handler = TsInfoChangedLocally;
            if (handler != null)
                handler(sender, e);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
    
    /// <summary>A utility class for the ITsInfo interface</summary>
    public class TsInfoHelper
    {
	    /// <summary>Helper to register for TS-contents-changed notifications.</summary>
	    /// <param name="tsInfo">The ITsInfo interface.</param>
	    /// <param name="evHandler">Event handler.</param>
        /// <remarks><para>This method is required because the notation to use is to complex;
        /// If a user were todo this himself, it would look something like this:</para>
        /// <para><code>
        /// <font color="#66FF66"> TsInfoChangedWrapper_t wrapper;
        /// wrapper.TsInfoChangedLocally += evHandler;
        /// tsInfo.TsContentsChanged += new TsInfoChangedHandler(wrapper.LocallyHandleTsInfoChanged);</font>
        /// </code></para></remarks>
        public static void RegisterTsContentsChangedEventHandler(ITsInfo tsInfo,
                                                         TsInfoChangedHandler evHandler)
	    {
            TsInfoChangedWrapper wrapper = new TsInfoChangedWrapper();
            wrapper.TsInfoChangedLocally += evHandler;
            tsInfo.TsContentsChanged +=
                new TsInfoChangedHandler(wrapper.LocallyHandleTsInfoChanged);
	    }
        
        /// <summary>Helper to register for TS-bitrates-update notifications.</summary>
        /// <param name="tsInfo">The ITsInfo interface.</param>
        /// <param name="evHandler">Event handler.</param>
        /// <remarks>
        /// <para>See RegisterTsContentsChangedEventHandler for details.</para>
        /// </remarks>
        public static void RegisterTsBitratesUpdatedEventHandler(ITsInfo tsInfo,
                                                         TsInfoChangedHandler evHandler)
        {
            TsInfoChangedWrapper wrapper = new TsInfoChangedWrapper();
            wrapper.TsInfoChangedLocally += evHandler;
            tsInfo.TsBitratesUpdated +=
                new TsInfoChangedHandler(wrapper.LocallyHandleTsInfoChanged);
        }
        
        /// <summary>Helper to register for TS-status-update notifications.</summary>
        /// <param name="tsInfo">The ITsInfo interface.</param>
        /// <param name="evHandler">Event handler.</param>
        /// <remarks>
        /// <para>See RegisterTsContentsChangedEventHandler for details.</para>
        /// </remarks>
        public static void RegisterTsStatusChangedEventHandler(ITsInfo tsInfo,
                                                         TsInfoChangedHandler evHandler)
        {
            TsInfoChangedWrapper wrapper = new TsInfoChangedWrapper();
            wrapper.TsInfoChangedLocally += evHandler;
            tsInfo.TsStatusChanged +=
                new TsInfoChangedHandler(wrapper.LocallyHandleTsInfoChanged);
        }        
    }
}
