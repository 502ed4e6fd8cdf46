/*
 * Keeps one output's PID mapper in step with the allocation of that output transport stream. Init
 * stores the logging callbacks, configuration, output TS collection, id mapper and this mapper's
 * index. InitWorker then wraps the PID mapper interface, checks that it answers and clears this
 * mapper's table, so it must run before DoSomethingWork. When the configuration or allocation
 * changed, DoSomethingWork finds the output TS through the id mapper, turns its allocator's PID
 * mappings into the interface's table and sets it. Cleanup and Dispose set the stop flag, which
 * turns later work calls into no-ops, and release the wrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Logger;
using Allocator;
using GarleRio.RemuxCommon;

[assembly: SuppressMessage("Microsoft.Usage", 
  "CA2213:DisposableFieldsShouldBeDisposed", 
  MessageId = 
    "MuxXpert.CLogTsIdMapper.#m_gLogger")]

namespace MuxXpert
{
  // -----------------------------------------------------------------------
  // CLASS: CPidMapHandler
  // DESCR: Overrides IHandler to implement the data handling functions
  // -----------------------------------------------------------------------
  public class CPidMapHandler : IHandler, IDisposable
  {
    // Data members
    private IPidMap00Wrapper.CIControlPidMap00Rcw m_gPidMapSwMuxItf;

    /// <summary>
    /// Index of this mapper in the PID mapper interface; the id mapper also reads it as the output
    /// topology index of the TS to follow.
    /// </summary>
    private int m_PidMapIdx;
    private CLogTsIdMapper m_gLogTsIdMapper;
    /// <summary>
    /// Checked first in DoSomethingWork; once DoCleanup sets it, every later work call returns
    /// without touching the released wrapper.
    /// </summary>
    private bool m_bStop;
    /// <summary>
    /// Output TS found on the latest work call; reset to null before each lookup, so a failed
    /// lookup never leaves an older TS here.
    /// </summary>
    private MultiplexConfig.CTs m_gTsOut;
    private MultiplexConfig.CTsCollection m_gTssOut;

    private RemuxConfigData.CRemuxConfigData m_gConfigData;
    private LogHandlerType   m_gDebugLogHandler;
    private LogHandlerType   m_gEventLogHandler;
    private int                  m_iLogLevel;
    private CLogging             m_gLogging;
    private bool m_bKeepOrigPid;
    // Methods
    
    private void Cleanup()
    {
      DoCleanup();
    }
   
    private void DoCleanup()
    {
      // Raised before the wrapper is released, so a work call that checks the flag afterwards
      // returns before it reaches the interface.
      m_bStop = true;
      // Tableex pointer
      if (m_gPidMapSwMuxItf != null)
      {
        m_gPidMapSwMuxItf.Dispose();
      }
      // Nulled so that a second cleanup, for example Cleanup followed by Dispose, skips the
      // Dispose call on the wrapper.
      m_gPidMapSwMuxItf = null;
    }
    
    /// <summary>
    /// Stores the arguments and creates the logger; the interface itself is wrapped later, in
    /// InitWorker. Any exception is logged and rethrown as RemuxException carrying only its
    /// message.
    /// </summary>
    public void Init(IUnknownWrapper.CIUnknownRcw gIunkRcw,
                      MultiplexConfig.CTsCollection gTssOut,
                      LogHandlerType gSendEventLog,
                      LogHandlerType gSendDebugLog,
                      int         iLogLevel,
                      CLogTsIdMapper gLogTsIdTranslator,
                      RemuxConfigData.CRemuxConfigData gConfigData,
                      int iOutIdx)
    {      
      try
      {
        m_gLogging = new CLogging(gSendEventLog, gSendDebugLog, iLogLevel);

        m_gDebugLogHandler = gSendDebugLog;
        m_gEventLogHandler = gSendEventLog;
        m_iLogLevel = iLogLevel;
        m_gConfigData    = gConfigData;
        m_PidMapIdx      = iOutIdx;
        // No output TS is known until the first work call looks it up.
        m_gTsOut         = null;
        m_gTssOut        = gTssOut;
        m_gLogTsIdMapper = gLogTsIdTranslator;
        m_bStop          = false;
        m_bKeepOrigPid   = false;       
      }
      catch (Exception e)
      {
        // The logger is null here if its own constructor threw, which is why both logging steps
        // check it.
        if (m_gLogging != null)
          m_gLogging.EventLog("PidMapper Init error\n\t" +
                  e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "PidMapper Init error\n"
            +e.Message.ToString()+"\n"+e.StackTrace.ToString());

        // The caller gets only the message text; the stack trace reaches the debug log at level 5
        // alone.
        throw new RemuxException(e.Message.ToString());
      }
    }
    
    /// <summary>
    /// Needs Init to have run, because the logger is created there.
    /// </summary>
    public override void SetLogLevel(int iNewLogLevel)
    {
      m_iLogLevel = iNewLogLevel;
      m_gLogging.SetLogLevel(iNewLogLevel);
    }

    public void InitWorker(IUnknownWrapper.CIUnknownRcw gIunkRcw)
    {

      int iResult;

      try
      {
        // The wrapper belongs to this handler and is released in DoCleanup.
        m_gPidMapSwMuxItf = new IPidMap00Wrapper.CIControlPidMap00Rcw(gIunkRcw);

        // Get the number of pid mappers
        int NumPidMaps = 0;
        int HresultCode = 0;
        // Any nonzero result is a failure and is shown in hexadecimal; a negative int prints as
        // its two's-complement bits, so -1 shows as FFFFFFFF.
        iResult = m_gPidMapSwMuxItf.GetNumPidMaps(ref NumPidMaps, ref HresultCode);
        if (iResult != 0){
            throw new RemuxException("PidMap::GetNumPidMaps() Failure, ErrorCode : " + iResult.ToString("X"));
        }

        // Clear the pid mapper
        iResult = m_gPidMapSwMuxItf.SetPidMapping(m_PidMapIdx, null);
        // A failure here ends InitWorker with a RemuxException, and the handler then keeps the
        // wrapper without a cleared table.
        if (iResult != 0)
        {
            throw new RemuxException("PidMap::SetPidMapping() Failure, ErrorCode : " + iResult.ToString("X"));
        }
      }
      catch (Exception e)
      {
        m_gLogging.EventLog("PidMapper Init Worker error\n\t" +
                    e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "PidMapper Init Worker error\n"
            +e.Message.ToString()+"\n"+e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }

   
    }

    // Pushes the PID mappings of the output TS's allocation into the PID mapper
    public void DoSomethingWork(ref RemuxChangeType RemuxChange)
    {
      int iResult;

      try
      {
        // Returns unless the flags contain ConfigChanged or AllocationChange; a round that carries
        // only TsInfoChange, for example, leaves the mapper's table as it is.
        if (m_bStop || (RemuxChange & (RemuxChangeType.ConfigChanged | RemuxChangeType.AllocationChange)) == 0)
          return;

        // An undefined logical id means no TS is set up for this output topology index, and the
        // mapper keeps its last table.
        GarleRio.Mux.CommonTypes.LogTsIdType gLogTsId = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_PidMapIdx);
        m_gTsOut = null;
        if (!gLogTsId.IsUndefined)
          m_gTsOut = m_gTssOut.GetTs(new GarleRio.Mux.CommonTypes.LogTsSelType(gLogTsId));
        if (m_gTsOut == null)
          return;

        // The cast to CAllocator throws InvalidCastException for any other allocator type, and
        // that exception ends up as a RemuxException below.
        GarleRio.Mux.CommonTypes.PidMappingType[] gPidMappings = ((CAllocator)m_gTsOut.Allocator).GetPidMappings();
        // A null mapping list becomes an empty table, which is still sent to the mapper.
        IPidMap00.PidMapType[] gPidMap = new IPidMap00.PidMapType[(gPidMappings != null) ? gPidMappings.Length : 0];
        for (int i = 0; i < gPidMap.Length; i++)
        {
          // The source TS is named by its topology index, got back from its logical id, and the
          // PIDs are copied unchanged: source PID 0x100 mapped to 0x200 gives iInPid 256 and
          // iOutPid 512.
          gPidMap[i].iInTsIdx = m_gLogTsIdMapper.LogTsId2TopoIdx(gPidMappings[i].m_SrcLogTsId);
          gPidMap[i].iInPid = gPidMappings[i].m_SrcPid.m_Pid;
          gPidMap[i].iOutPid = gPidMappings[i].m_DstPid.m_Pid;
        }

        // The whole table goes to the mapper in one call for this index.
        iResult = m_gPidMapSwMuxItf.SetPidMapping(m_PidMapIdx, gPidMap);
        if (iResult != 0)
        {
          throw new RemuxException("PidMap::SetPidMapping() Failure, ErrorCode : " + iResult.ToString("X"));
        }
      }
      catch (Exception e)
      {
        m_gLogging.EventLog("PidMapper Worker error\n\t" +
                    e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "PidMapper Worker error\n"
            +e.Message.ToString()+"\n"+e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }
    }

    // IDisposable implementation
    
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]

    protected virtual void Dispose(bool disposing)
    {
        // Both branches run DoCleanup, which can be repeated because it skips a wrapper that is
        // already null.
        if (disposing) 
        {
          // Cleanup managed resources
          DoCleanup();
        }
        else
        {
           // Cleanup unmanaged resources
          DoCleanup();
        }   
    } 

    /// <summary>
    /// The public entry: it stops further work calls and releases the wrapper.
    /// </summary>
    public void Dispose() 
    {
        Dispose(true);
        // Take this object off the Finalization queue to prevent finalization 
        // code for this object from executing a second time.
        System.GC.SuppressFinalize(this);
    }

  } // End of class CPidMapHandler
} // End of namespace
