/*
 * Holds the state of one output-stream composer and connects it to the UI and to logging. Init
 * must run first: it stores the input and output collections, the config data and the ID mapper,
 * creates the composition, adaptation, allocation and PID-layer helpers, registers the GUI
 * add/remove handlers and then clears m_bStop. After that the worker pass rebuilds m_gTsOut and
 * sets m_bUpdateSvcList, and DoSomethingUI hands that stream to the service list control. m_Lock
 * guards the composed stream and the selection arrays between these paths. Cleanup, DoCleanup and
 * Dispose only set m_bStop, which halts both paths.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Logger;
using TableDefinitions;
using Allocator;
using TableAssembler;
using TableProcessor00;
using GarleRio.RemuxCommon;
using PidLayerMapper;
using RemuxControls;
using GarleRio.Mux.CommonTypes;

[assembly: SuppressMessage("Microsoft.Usage", 
  "CA2213:DisposableFieldsShouldBeDisposed", 
  MessageId = 
    "MuxXpert.CLogTsIdMapper.#m_gLogger")]
[assembly: SuppressMessage("Microsoft.Usage", 
  "CA2213:DisposableFieldsShouldBeDisposed", 
  MessageId = 
    "MuxXpert.CBpsInfo.#gTimer")]

namespace MuxXpert
{
  // -----------------------------------------------------------------------
  // CLASS: CTsComposer
  // DESCR: Overrides IHandler to implement the data handling functions
  // -----------------------------------------------------------------------
  public partial class CTsComposer : IHandler, IDisposable
  {
    // Data members
    private TsOutControl m_gTsOutUiControl;
    /// <summary>
    /// Converted to a logical TS ID on every worker pass, so a changed mapping takes effect without
    /// re-Init.
    /// </summary>
    private int m_TsOutIdx;
    private CLogTsIdMapper m_gLogTsIdMapper;
    /// <summary>
    /// True from construction until the end of a successful Init, and again after cleanup or
    /// dispose; both work methods return at once while it is set.
    /// </summary>
    private bool m_bStop;
    private RemuxConfigData.CRemuxConfigData m_gConfigData;

    private TsComposer.CTsComposition m_gTsComposer;
    /// <summary>
    /// Boxed settings from the config data; null until the first pass with ConfigChanged, and kept
    /// across later passes without it.
    /// </summary>
    private System.ValueType m_gTsComposition;

    private TsAdapter.CTsAdaptation m_gTsAdapter;
    private System.ValueType m_gTsAdaptation;

    /// <summary>
    /// The most recently composed output; null until the first successful pass. Each pass replaces
    /// it in the collections rather than changing it.
    /// </summary>
    private MultiplexConfig.CTs m_gTsOut;

    
    CAllocator m_gAllocator;
    // Actual demuxed transp stream input pointers
    private MultiplexConfig.CTsCollection m_gTssIn;
    private MultiplexConfig.CTsCollection m_gTssOut;
    /// <summary>
    /// Receives the same composed stream as m_gTssOut, and the stream is added and removed in both
    /// together.
    /// </summary>
    private MultiplexConfig.CTsCollection m_gTssActualsOut;
    /// <summary>
    /// Set to the same object as m_gTsOutUiControl, used through its service-list interface.
    /// </summary>
    private IServiceList m_gTsOutUiSvcList;
    /// <summary>
    /// Shared by the worker pass, the UI pass and the GUI selection handlers.
    /// </summary>
    private readonly object m_Lock;
    /// <summary>
    /// Set by the worker pass and SetCharCodeTable, and cleared by DoSomethingUI.
    /// </summary>
    private bool m_bUpdateSvcList;
    private CLogging m_gLogging;
    private bool m_bNewConfig;
    // Do not create table holders for these, 
    // but directly table assemblers for the input streams
    CSdtAssembler m_gSdtAsmbler;
    CEitAssembler m_gEitAsmbler;

    private CPidLayerMapper m_gPidLayerMapper;
    /// <summary>
    /// ISDB-T layer settings from the last config change whose output parameters were ISDB-T.
    /// </summary>
    private System.ValueType m_IsdbtPidLayerAMappings;
    private System.ValueType m_IsdbtPidLayerBMappings;
    private System.ValueType m_IsdbtPidLayerCMappings;

    /// <summary>
    /// Each handler removes a service from the opposite array before adding it, so a service sits
    /// in at most one of the two arrays.
    /// </summary>
    SvcSelType[] m_AddedSvcSelsFromGui;
    SvcSelType[] m_RemovedSvcSelsFromGui;
    /// <summary>
    /// Makes the next worker pass recompose even without a config or TS info change; cleared by
    /// ApplySvcSelsFromGui.
    /// </summary>
    bool m_ChangedSvcSelsFromGui;
    // Methods
    
    private void Cleanup()
    {
      m_bStop = true;
    }
   
    private void DoCleanup()
    {
      m_bStop = true;
    }

    public void Init(IUnknownWrapper.CIUnknownRcw gIunkRcw,
                      TsOutControl gTsOutControl,
                      MultiplexConfig.CTsCollection gTssIn,
                      MultiplexConfig.CTsCollection gTssOut,
                      MultiplexConfig.CTsCollection gTssActualsOut,
                      LogHandlerType gSendEventLog,
                      LogHandlerType gSendDebugLog,
                      int         iLogLevel,
                      CLogTsIdMapper gLogTsIdMapper,
                      RemuxConfigData.CRemuxConfigData gConfigData,
                      int iOutIdx)
    {      
      // On any failure m_bStop stays true, so the composer stays inert while the exception is
      // logged and rethrown.
      try
      {
        m_gLogging              = new CLogging(gSendEventLog, gSendDebugLog, iLogLevel);

        m_gTsOutUiControl   = gTsOutControl;
        // The same control object serves both as the UI control and as the service list.
        m_gTsOutUiSvcList   = gTsOutControl;
        m_TsOutIdx          = iOutIdx;
        m_gTssIn            = gTssIn;
        m_gTssOut           = gTssOut;
        m_gTssActualsOut    = gTssActualsOut;
        m_bNewConfig        = false;
        m_gLogTsIdMapper    = gLogTsIdMapper;
        m_gConfigData       = gConfigData;
        
        m_gTsComposer       = new TsComposer.CTsComposition(gSendEventLog,
                                                            gSendDebugLog,iLogLevel);

        m_gTsAdapter        = new TsAdapter.CTsAdaptation(gSendEventLog,
                                                          gSendDebugLog,iLogLevel);

        m_gAllocator        = new CAllocator(gSendEventLog,gSendDebugLog,iLogLevel);

        m_gPidLayerMapper   = new CPidLayerMapper(gSendEventLog,gSendDebugLog,iLogLevel);
        m_gSdtAsmbler       = new CSdtAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gEitAsmbler       = new CEitAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        // Left null so the first worker pass with ConfigChanged loads the settings.
        m_gTsComposition    = null;
        m_gTsAdaptation     = null;
        m_IsdbtPidLayerAMappings  = null;
        m_IsdbtPidLayerBMappings  = null;
        m_IsdbtPidLayerCMappings  = null;
        
        // The GUI selections start empty; the arrays are created on the first add or remove.
        m_AddedSvcSelsFromGui     = null;
        m_RemovedSvcSelsFromGui   = null;
        m_ChangedSvcSelsFromGui   = false;

        // Without a UI control no selection handlers are registered, so the selection arrays stay
        // null.
        if (m_gTsOutUiControl != null)
        {
            m_gTsOutUiControl.SetSvcSelAddEventHandler(OnSvcAdd);
            m_gTsOutUiControl.SetSvcSelRemoveEventHandler(OnSvcRemove);
        }

        // Cleared last, so the work methods only run once every helper exists.
        m_bStop             = false;

      }
      catch (Exception e)
      {
        m_gLogging.EventLog("TS-Composer Init failure\n\t" +
                e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "TS-Composer Init failure\n"
            +e.Message.ToString()+"\n"+e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }
    }

    /// <summary>
    /// m_gLogging must exist, so this expects Init to have run; every helper that exists gets the
    /// new level.
    /// </summary>
    public override void SetLogLevel(int iNewLogLevel)
    {
      m_gLogging.SetLogLevel(iNewLogLevel);

      if (m_gConfigData != null)
        m_gConfigData.SetLogLevel(iNewLogLevel);      
      if (m_gTsComposer != null)
        m_gTsComposer.SetLogLevel(iNewLogLevel);
      if (m_gTsAdapter != null)
        m_gTsAdapter.SetLogLevel(iNewLogLevel);
      if (m_gPidLayerMapper != null)
        m_gPidLayerMapper.SetLogLevel(iNewLogLevel);
      if (m_gSdtAsmbler != null)
        m_gSdtAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gEitAsmbler != null)
        m_gEitAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gAllocator != null)
        m_gAllocator.SetLogLevel(iNewLogLevel);
    }

    public void SetCharCodeTable(DvbCharTable codeTable)
    {
      if (m_gTsOutUiSvcList != null)
        m_gTsOutUiSvcList.SetCharCodeTable(codeTable);
      // Makes the next UI pass re-insert the stream, so it is shown with the new character table.
      m_bUpdateSvcList = true;
    }

    public override void DoSomethingUI()
    {
      if (m_bStop)
        return;

      try
      {
        if (m_bUpdateSvcList)
        {
          // If the worker holds the lock for more than 10 ms, this tick is skipped; the flag stays
          // set, so the insert is tried again on a later call.
          if (!System.Threading.Monitor.TryEnter(m_Lock, 10))
            return;
          try
          {
            // Cleared before the insert, so a failing insert is not retried until something sets
            // the flag again.
            m_bUpdateSvcList = false;

            if (m_gTsOutUiSvcList == null)
              return;
            m_gTsOutUiSvcList.InsertTsInfo(m_gTsOut);
          }
          finally
          {
            // Runs on the early return above as well, so the lock is always released.
            System.Threading.Monitor.Exit(m_Lock);
          }
        }          
      }
      catch (Exception e)
      {
        m_gLogging.EventLog("TS-Composer UI failure\n\t" +
                e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "TS-Composer Init UI failure" + "\n"
            + e.Message.ToString() + "\n" + e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }
    }

    public void InitWorker(IUnknownWrapper.CIUnknownRcw gIunkRcw)
    {
    }

    public void OnSvcAdd(object sender, ServiceList.SvcSelEventArgs e)
    {
      // Moves the service from the removed selections to the added ones. Adding and then removing
      // service X leaves X only in m_RemovedSvcSelsFromGui.
      RemoveSvcSel(ref m_RemovedSvcSelsFromGui, e.Svc);
      AddSvcSel(ref m_AddedSvcSelsFromGui, e.Svc);
    }
    public void OnSvcRemove(object sender, ServiceList.SvcSelEventArgs e)
    {
      RemoveSvcSel(ref m_AddedSvcSelsFromGui, e.Svc);
      AddSvcSel(ref m_RemovedSvcSelsFromGui, e.Svc);
    }
    void ApplySvcSelsFromGui(MultiplexConfig.CTsCollection gTssIn, MultiplexConfig.CTs gTsCompose, SvcSelType[] addSvcSels, SvcSelType[] removeSvcSels)
    {
      // Runs inside the worker's own lock; it reads both selection arrays and clears the change
      // flag as one step.
      lock (m_Lock)
      {
        // The positive selection picks the added services from the inputs, and the copies from
        // DeepCopySvcs are put into the composed stream.
        SvcSubsetSelType sel = new SvcSubsetSelType(SelectionMethod.Positive, addSvcSels);
        MultiplexConfig.CSvcCollection addSvcs = gTssIn.GetSvcs(sel);
        gTsCompose.TsSvcs.AddSvcs(addSvcs.DeepCopySvcs());

        // The negative selection then keeps only services not listed as removed, so a removal also
        // drops any service the composition itself placed in the stream.
        sel = new SvcSubsetSelType(SelectionMethod.Negative, removeSvcSels);
        gTsCompose.TsSvcs.FilterSvcs(sel); 

        // The selections themselves stay and are applied again on every later composition; only
        // the dirty flag is cleared.
        m_ChangedSvcSelsFromGui = false;
      }
    }

    // IDisposable implementation
    
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]

    protected virtual void Dispose(bool disposing)
    {
        // Both branches only set the stop flag, so the work methods return at once from here on.
        if (disposing) 
        {
          // Cleanup managed resources
          m_bStop = true;
        }
        else
        {
           // Cleanup unmanaged resources
          m_bStop = true;
        }   
    } 

    /// <summary>
    /// The standard dispose pattern: it runs Dispose(true) and then takes the object off the
    /// finalization queue.
    /// </summary>
    public void Dispose() 
    {
        Dispose(true);
        // Take this object off the Finalization queue to prevent finalization 
        // code for this object from executing a second time.
        System.GC.SuppressFinalize(this);
    }
  }
} // End of namespace
