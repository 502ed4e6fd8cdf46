/*
 * Runs a remultiplexer. It keeps a shared and a working copy of the configuration, builds handlers
 * for each input and output port, and runs them on a background worker thread while the UI thread
 * polls them. CreateHandlers clears the init flag and CreateInitAndStartSystem sets it, so the
 * calls must come in the order constructor, CreateHandlers, CreateInitAndStartSystem, then
 * repeated PollHandlers. Once the system monitor reports the application started, the next full
 * poll initialises the handlers and starts the worker. The worker runs every handler in a fixed
 * pipeline order about every 100 ms and picks up configurations published through SetNewConfig.
 * StopHandlers and StopSystem tear everything down and tolerate repeated calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;
using RemuxConfigData;
using RemuxConfigDataTypes;
using RmxRemotingMuxConfig;
using IUnknownWrapper;
using Logger;
using MultiplexConfig;
using RemuxControls;
using GarleRio.RemuxCommon;
using GarleRio.Mux.IHandlers;
using RoMuxXpert;

namespace MuxXpert
{
	public class RemuxMain :  System.IDisposable
	{
		/// <summary>
		/// Null until CreateInitAndStartSystem and again after StopSystem; GetCurrentStatus and
		/// PollHandlers rely on that.
		/// </summary>
		private CSystemMonitor m_gSystemMonitor;
		/// <summary>
		/// Filled by ref in CreateInitAndStartSystem and handed to every handler's Init on the
		/// polling thread; the worker thread builds its own instance for InitWorker.
		/// </summary>
		private CIUnknownRcw m_gIunkSystem;

		/// <summary>
		/// Configuration exchange point: SetNewConfig writes here and the worker compares its
		/// VersionNr with m_ConfigDataVersionNr to notice new data.
		/// </summary>
		private CRemuxConfigData m_gSharedConfigData;
		/// <summary>
		/// The copy the handlers read; only replaced by the worker when a new configuration keeps
		/// the same port mapping.
		/// </summary>
		private CRemuxConfigData	m_gWorkingConfigData ;

		/// <summary>
		/// Version of the configuration last read from the shared copy; a mismatch with the shared
		/// VersionNr triggers a reload on the worker.
		/// </summary>
		private int    m_ConfigDataVersionNr;
		/// <summary>
		/// Set just before the worker starts and cleared first thing in StopHandlers and
		/// StopSystem; loops on other threads re-check it to bail out early.
		/// </summary>
		private bool      m_HandlersRunning;
		/// <summary>
		/// Gate for PollHandlers: true only between CreateInitAndStartSystem and StopSystem (or a
		/// later CreateHandlers).
		/// </summary>
		private bool		m_Inited;
		
		private CLogTsIdMapper  m_gLogTsIdMapper;
		private RoMuxConfigs		m_RoRmxConfigs;

		private CTsInHandler[]         m_gTsInHandlers;
		private CTsFileInHandler[]     m_gTsFileInHandlers;
		private CPidMapHandler[]       m_gPidMapHandlers;
		private CTsComposer[]          m_gTsComposers;
		private CTsOutHandler[]        m_gTsOutHandlers;
		private CTblExHandler[]        m_gTblExHandlers;
		private CMuxHandler[]          m_gMuxHandlers;
		private CTblInsHandler[]       m_gTblInsHandlers;
		private IHandler[] m_gHandlers;

		/// <summary>
		/// Round-robin cursor into m_gHandlers; each full poll serves one handler's UI work.
		/// </summary>
		private int m_iCurrentHandler;

		/// <summary>
		/// Both constants are also subtracted as fixed step sizes from the accumulators below.
		/// </summary>
		private const int cUiPollTime     = 1000; // In milliseconds
		private const int cUiFastPollTime =  100; // In milliseconds
		/// <summary>
		/// Accumulator that makes PollHandlersFast run on a fraction of the PollHandlers calls; see
		/// the trace in PollHandlers.
		/// </summary>
		private int m_FastPollAcc;
		/// <summary>
		/// Accumulator for the slower branch of PollHandlers; it grows by m_NumHandlers + 1 per
		/// idle call, so more handlers mean full polls come more often.
		/// </summary>
		private int m_NormalPollAcc;

		/// <summary>
		/// Created in CreateHandlers and started at most once, guarded by m_HandlersRunning in
		/// PollHandlers.
		/// </summary>
		private System.Threading.Thread m_gWorkThread;
		/// <summary>
		/// Set by StopHandlers; the worker loop ends as soon as its 100 ms wait sees it.
		/// </summary>
		private System.Threading.ManualResetEvent m_gStopWorkerEvent;
		/// <summary>
		/// Starts signalled so StopHandlers returns at once if the worker never ran; reset just
		/// before the worker starts and set again whenever the worker exits, normally or on an
		/// exception.
		/// </summary>
		private System.Threading.ManualResetEvent m_gWorkerStoppedEvent;
		/// <summary>
		/// Flags accumulated by ref through one worker pass so later handlers see changes reported
		/// by earlier ones; cleared after each pass.
		/// </summary>
		private RemuxChangeType m_RemuxChange;

		/// <summary>
		/// Shared collections passed to several handler kinds in InitAndStartHandlers, which
		/// connects input-side and output-side handlers through them.
		/// </summary>
		private CTsCollection m_gTssIn;
		private CTsCollection m_gTssOut;
		private CTsCollection m_gTssActualsOut;

		private LogHandlerType m_gDebugLogHandler;
		private LogHandlerType m_gEventLogHandler;
		private int m_iLogLevel;
		private CLogging m_gLogging;

		/// <summary>
		/// Sum of all handler array lengths; 0 both before CreateHandlers and for a configuration
		/// with no ports.
		/// </summary>
		private int m_NumHandlers;

		private Control m_ControlContext;

		private SystemStatus m_gSystemStatus;

		private TsInControl[] m_gTsInControls;
		private ITsFileInControl[] m_gTsFileInControls;
		private TsOutControl[] m_gTsOutControls;

		private DvbCharTable m_CharCodeTable;

		/// <summary>
		/// Set by the worker when a new configuration changes the port mapping, and handed back as
		/// the result of PollHandlers.
		/// </summary>
		private bool m_RestartRequired;

		public RemuxMain(LogHandlerType sendEventLog, LogHandlerType sendDebugLog, int logLevel, CRemuxConfigData config, Control controlContext, SystemStatus systemStatus, TsInControl[] tsInControls, ITsFileInControl[] tsFileInControls, TsOutControl[] tsOutControls, DvbCharTable charCodeTable)
		{
				LogTsIdDescrType[] logTsIds      = null;
				Dictionary<LogTsIdType, TsInConfigType>  tsInConfigs  = null;
				Dictionary<LogTsIdType, TsOutConfigType> tsOutConfigs = null;

				// Logging and log level are captured first so the config objects created below get
				// the same handlers.
				m_gLogging			  = new CLogging    (sendEventLog, sendDebugLog, logLevel);
				m_gDebugLogHandler  = sendDebugLog;
				m_gEventLogHandler  = sendEventLog;
				m_iLogLevel		     = logLevel;

				m_gWorkingConfigData = CRemuxConfigData.CreateNewRemuxConfigData (sendEventLog, sendDebugLog, logLevel);
				m_gSharedConfigData  = CRemuxConfigData.GetSharedRemuxConfigData (sendEventLog, sendDebugLog, logLevel);
				logTsIds      = null;
				tsInConfigs   = null;
				tsOutConfigs  = null;

				// A supplied config is pushed into the shared copy first; with null, whatever the
				// shared copy already holds is used.
				if (config != null)
				{
					config.GetConfig ( ref logTsIds, ref tsOutConfigs, ref tsInConfigs);
					m_gSharedConfigData.SetConfig ( logTsIds, tsOutConfigs, tsInConfigs);
				}
				// Reads the shared copy back and records its version number, so the worker will
				// not see this same version as a change on its first pass.
				m_ConfigDataVersionNr = m_gSharedConfigData.GetConfig ( ref logTsIds, ref tsOutConfigs, ref tsInConfigs);
				m_gWorkingConfigData.SetConfig ( logTsIds, tsOutConfigs, tsInConfigs);

				RoMuxConfigs rmxConfigs = RoMuxConfigs.GetRoMuxConfigs ();	
				m_RoRmxConfigs = rmxConfigs;
				m_RoRmxConfigs.ClearCurrentConfigErrors ();
				// Marks this version as the current one for the error store after clearing errors
				// from any previous one.
				m_RoRmxConfigs.NewCurrentConfigSet (m_ConfigDataVersionNr);

				m_ControlContext = controlContext;

				m_gSystemStatus  = systemStatus;

				m_gTsInControls     = tsInControls;
				m_gTsFileInControls = tsFileInControls;
				m_gTsOutControls    = tsOutControls;

				m_CharCodeTable = charCodeTable;
				
				m_gLogTsIdMapper = new CLogTsIdMapper ();
				// The mapper's port mapping decides how many handlers CreateHandlers builds and
				// which topology index each one gets.
				m_gLogTsIdMapper.SetLogTsIdPortMapping (m_gWorkingConfigData.GetLogTsIdIoPortMappings ());
				m_gSystemMonitor = null;
				m_gTssIn   = new CTsCollection ();
				m_gTssOut  = new CTsCollection ();
				m_gTssActualsOut  = new CTsCollection ();
				m_FastPollAcc = 0;
				m_NormalPollAcc = 0;
				m_HandlersRunning = false;
				m_Inited = false;
				m_RestartRequired = false;
		}

		/// <summary>
		/// Both the explicit and the finaliser paths stop the handlers before the system they run
		/// on.
		/// </summary>
		protected virtual void Dispose ( bool disposing)
		{
			if (disposing)
			{
				StopHandlers ();
				StopSystem ();
			}
			else
			{
				StopHandlers ();
				StopSystem ();
			}
		}

		~RemuxMain () 
		{
			StopHandlers ();
			StopSystem ();
		}

		public void SetNewConfig (CRemuxConfigData configData)
		{		
				LogTsIdDescrType[] logTsIds      = null;
				Dictionary<LogTsIdType, TsInConfigType>  tsInConfigs  = null;
				Dictionary<LogTsIdType, TsOutConfigType> tsOutConfigs = null;
			
				configData.GetConfig ( ref logTsIds, ref tsOutConfigs, ref tsInConfigs);
				m_gSharedConfigData.SetConfig ( logTsIds, tsOutConfigs, tsInConfigs);
				// GC.KeepAlive keeps this object reachable until the call finishes, so the
				// finaliser cannot run StopHandlers mid-call; the same pattern recurs below.
				System.GC.KeepAlive (this);
		}
	
		public void CreateInitAndStartSystem ()
		{
			m_gSystemMonitor    =  new CSystemMonitor ();
			// InitSystem fills m_gIunkSystem, which InitAndStartHandlers later passes to every
			// handler.
			m_gSystemMonitor.InitSystem (ref m_gIunkSystem, m_gSystemStatus, m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
			m_gSystemMonitor.StartApplication ();
			m_HandlersRunning = false;
			m_Inited = true;
		}
	
		/// <summary>
		/// Called from PollHandlers on the polling thread, once, after the system application has
		/// started and before the worker thread starts. Controls are matched by position; a missing
		/// or short control array gives a null control for that handler.
		/// </summary>
		private void InitAndStartHandlers ()
		{
			int i;
			// m_gTblExHandlers holds live inputs first, then file inputs: with 2 live inputs and 1
			// file input, indices 0 and 1 follow the live inputs and index 2 follows the file
			// input.
			int tsInIdx = 0;

			for (i = 0; i < m_gTsInHandlers.Length; i++)
			{
				TsInControl tsInControl = null;
				if (m_gTsInControls != null && m_gTsInControls.Length > i)
				{
					tsInControl = m_gTsInControls [i];
				}

				m_gTsInHandlers [i].Init (m_gIunkSystem, tsInControl,
										  m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.InIdx2TopoInIdx (i));
				m_gTblExHandlers [tsInIdx].Init (m_gIunkSystem, tsInControl, 
										  m_gTssIn, m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.InIdx2TopoInIdx (i));
				tsInIdx++;
			}
		
			for (i = 0; i < m_gTsFileInHandlers.Length; i++)
			{
				ITsFileInControl tsFileInControl = null;
				if (m_gTsFileInControls != null && m_gTsFileInControls.Length > i)
				{
					tsFileInControl = m_gTsFileInControls [i];
				}
				
				m_gTsFileInHandlers [i].Init (m_gIunkSystem, tsFileInControl, m_ControlContext,
										  m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.FileInIdx2TopoInIdx (i));
				m_gTblExHandlers [tsInIdx].Init (m_gIunkSystem, tsFileInControl, 
										  m_gTssIn, m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.FileInIdx2TopoInIdx (i));
				tsInIdx++;
			}
		
			// For output i, the composer, PID map, table-insert, mux and output handlers all
			// receive the same topology output index, so together they form one output chain.
			for (i = 0; i < m_gTsOutHandlers.Length; i++)
			{
				TsOutControl tsOutControl = null;
				if (m_gTsOutControls != null && m_gTsOutControls.Length > i)
				{
					tsOutControl = m_gTsOutControls [i];
				}
				
				m_gTsComposers  [i].Init (m_gIunkSystem, tsOutControl, m_gTssIn, m_gTssOut, m_gTssActualsOut,
										  m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.OutIdx2TopoOutIdx (i));
				m_gPidMapHandlers [i].Init (m_gIunkSystem, m_gTssOut,
										  m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.OutIdx2TopoOutIdx (i));
				m_gTblInsHandlers[i].Init (m_gIunkSystem, tsOutControl, m_gTssIn, m_gTssOut, m_gTssActualsOut, 
										  m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.OutIdx2TopoOutIdx (i));
				m_gMuxHandlers [i].Init (m_gIunkSystem, tsOutControl, m_gTssOut,
										  m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper,
										  m_gLogTsIdMapper.OutIdx2TopoOutIdx (i));
				m_gTsOutHandlers[i].Init (m_gIunkSystem, tsOutControl, m_gTssIn, m_gTssOut, m_gTssActualsOut,
										  m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel, m_gLogTsIdMapper, m_gWorkingConfigData,
										  m_gLogTsIdMapper.OutIdx2TopoOutIdx (i));
			}
			// Runs after all Inits so the handlers that take a table exist and are initialised.
			SetCharCodeTable (m_CharCodeTable);
		}
    
		public bool HandlersRunning
		{
			get 
			{
				return m_HandlersRunning;
			}
		}
    
		/// <summary>
		/// Sizes every handler array from the mapper's port counts: one input handler per live
		/// input, one file handler per file input, one table-extract handler per input of either
		/// kind, and one each of the five output-side kinds per output. Example: 2 inputs, 1 file
		/// input, 3 outputs give 2 + 1 + 3 + 5×3 = 21 handlers.
		/// </summary>
		public void CreateHandlers ()
		{
			int i, j, numInputs = 0, numFileInputs = 0, numOutputs = 0;
			
			m_gLogTsIdMapper.GetConfig ( ref numInputs, ref numFileInputs, ref numOutputs);

			m_gTsInHandlers     =  new CTsInHandler[numInputs];
			for (i = 0; i < m_gTsInHandlers.Length; i++)
			{
				m_gTsInHandlers [i] = new CTsInHandler ();
			}
			m_gTsFileInHandlers     =  new CTsFileInHandler[numFileInputs];
			for (i = 0; i < m_gTsFileInHandlers.Length; i++)
			{
				m_gTsFileInHandlers [i] = new CTsFileInHandler ();
			}
			m_gTsComposers  =  new CTsComposer[numOutputs];
			for (i = 0; i < m_gTsComposers.Length; i++)
			{
				m_gTsComposers [i] = new CTsComposer ();
			}

			m_gPidMapHandlers  =  new CPidMapHandler[numOutputs];
			for (i = 0; i < m_gPidMapHandlers.Length; i++)
			{
				m_gPidMapHandlers [i] = new CPidMapHandler ();
			}

			m_gMuxHandlers     =  new CMuxHandler[numOutputs];
			for (i = 0; i < m_gMuxHandlers.Length; i++)
			{
				m_gMuxHandlers [i] = new CMuxHandler ();
			}
			m_gTblExHandlers     =  new CTblExHandler[numInputs + numFileInputs];
			for (i = 0; i < m_gTblExHandlers.Length; i++)
			{
				m_gTblExHandlers [i] = new CTblExHandler ();
			}

			m_gTblInsHandlers     =  new CTblInsHandler[numOutputs];
			for (i = 0; i < m_gTblInsHandlers.Length; i++)
			{
				m_gTblInsHandlers [i] = new CTblInsHandler ();
			}

			m_gTsOutHandlers      =  new CTsOutHandler[numOutputs];
			for (i = 0; i < m_gTsOutHandlers.Length; i++)
			{
				m_gTsOutHandlers [i] = new CTsOutHandler ();
			}

			j = m_gTsInHandlers.Length + m_gTsOutHandlers.Length + m_gTblInsHandlers.Length + m_gTblExHandlers.Length +
							  m_gMuxHandlers.Length + m_gPidMapHandlers.Length + m_gTsComposers.Length + m_gTsFileInHandlers.Length;
			m_NumHandlers = j;
			// Flat array used for round-robin UI polling and SetLogLevel; its order follows the
			// foreach loops below, not the worker's pipeline order.
			m_gHandlers = new IHandler[j];

			m_iCurrentHandler = 0;
			j = 0;
			foreach (CTsInHandler h in m_gTsInHandlers)
				m_gHandlers [j++] = h;
			foreach (CTsFileInHandler h in m_gTsFileInHandlers)
				m_gHandlers [j++] = h;
			foreach (CTsComposer h in m_gTsComposers)
			     m_gHandlers [j++] = h;
			foreach (CPidMapHandler h in m_gPidMapHandlers)
				m_gHandlers [j++] = h;
			foreach (CMuxHandler h in m_gMuxHandlers)
				m_gHandlers [j++] = h;
			foreach (CTblExHandler h in m_gTblExHandlers)
				m_gHandlers [j++] = h;
			foreach (CTblInsHandler h in m_gTblInsHandlers)
				m_gHandlers [j++] = h;
			foreach (CTsOutHandler h in m_gTsOutHandlers)
				m_gHandlers [j++] = h;

			m_HandlersRunning = false;
			m_Inited = false;

			// The thread is only created here and started later by PollHandlers.
			m_gWorkThread = new System.Threading.Thread (new System.Threading.ThreadStart (WorkThreadProc));
			m_gStopWorkerEvent  = new System.Threading.ManualResetEvent (false);
			m_gWorkerStoppedEvent = new System.Threading.ManualResetEvent (true);
		}

    	/// <summary>
    	/// Stops the worker first, so no handler is disposed while the worker may still be using
    	/// it, then disposes each array and nulls it. The null checks make repeated calls harmless.
    	/// </summary>
    	public void StopHandlers ()
        {
			int i;
	        m_HandlersRunning = false;
			if (m_gStopWorkerEvent != null)
			{
				m_gStopWorkerEvent.Set ();
				// Waits up to 10 seconds for the worker to signal that it has left its loop; after
				// that the thread is aborted.
				if (! m_gWorkerStoppedEvent.WaitOne (10000, false))
				{
					m_gWorkThread.Abort ();
				}
			}
            if (m_gTsInHandlers != null)
            {
                for (i = 0; m_gTsInHandlers != null && i < m_gTsInHandlers.Length; i++)
                {
					if (m_gTsInHandlers [i] != null)
						m_gTsInHandlers [i].Dispose ();
                }
            }
            m_gTsInHandlers = null;
            if (m_gTsFileInHandlers != null)
            {
                for (i = 0; m_gTsFileInHandlers != null && i < m_gTsFileInHandlers.Length; i++)
                {
					if (m_gTsFileInHandlers [i] != null)
						m_gTsFileInHandlers [i].Dispose ();
                }
            }
            m_gTsFileInHandlers = null;
            if (m_gTblExHandlers != null)
            {
                for (i = 0; m_gTblExHandlers != null && i < m_gTblExHandlers.Length; i++)
                {
					if (m_gTblExHandlers [i] != null)
						m_gTblExHandlers [i].Dispose ();
                }
            }
            m_gTblExHandlers = null;
            if (m_gTsComposers != null)
            {
                for (i = 0; m_gTsComposers != null && i < m_gTsComposers.Length; i++)
                {
					if (m_gTsComposers [i] != null)
						m_gTsComposers [i].Dispose ();
                }
            }
            m_gTsComposers = null;
            if (m_gPidMapHandlers != null)
            {
                for (i = 0; m_gPidMapHandlers != null && i < m_gPidMapHandlers.Length; i++)
                {
					if (m_gPidMapHandlers [i] != null)
						m_gPidMapHandlers [i].Dispose ();
                }
            }
            m_gPidMapHandlers = null;
            if (m_gTblInsHandlers != null)
            {
                for (i = 0; m_gTblInsHandlers != null && i < m_gTblInsHandlers.Length; i++)
                {
					if (m_gTblInsHandlers [i] != null)
						m_gTblInsHandlers [i].Dispose ();
                }
            }
            m_gTblInsHandlers = null;
            if (m_gMuxHandlers != null)
            {
                for (i = 0; m_gMuxHandlers != null && i < m_gMuxHandlers.Length; i++)
                {
					if (m_gMuxHandlers [i] != null)
						m_gMuxHandlers [i].Dispose ();
                }
            }
            m_gMuxHandlers = null;
            if (m_gTsOutHandlers != null)
            {
                for (i = 0; m_gTsOutHandlers != null && i < m_gTsOutHandlers.Length; i++)
                {
					if (m_gTsOutHandlers [i] != null)
						m_gTsOutHandlers [i].Dispose ();
                }
            }
            m_gTsOutHandlers = null;
        }

    	/// <summary>
    	/// Order matters: the application is stopped, then the system is shut down, then the
    	/// monitor is disposed and dropped so later calls and GetCurrentStatus see it as stopped.
    	/// </summary>
    	public void StopSystem ()
        {
			m_HandlersRunning = false;
			m_Inited = false;
			if (m_gSystemMonitor != null)
			{
				m_gSystemMonitor.StopApplication();
				m_gSystemMonitor.ShutDownSystem ();
				if (m_gSystemMonitor != null)
				{
					m_gSystemMonitor.Dispose ();
				}
				m_gSystemMonitor = null;
			}
		}

    	/// <summary>
    	/// Without a monitor it reports SYSTEM_STOPPED rather than throwing.
    	/// </summary>
    	public ISwe00.AvailabilityStatus GetCurrentStatus ()
        {
			if (m_gSystemMonitor == null)
			{
				System.GC.KeepAlive (this);
				return ISwe00.AvailabilityStatus.E_SWE_STATUS_SYSTEM_STOPPED;
			}
			ISwe00.AvailabilityStatus status = m_gSystemMonitor.GetCurrentStatus ();
			System.GC.KeepAlive (this);
			return status;
		}

		/// <summary>
		/// Also true before CreateHandlers has run, since the count is still 0.
		/// </summary>
		public bool RunningEmptyConfig ()
		{
			return (m_NumHandlers == 0);
		}

    	/// <summary>
    	/// Called repeatedly by the UI. It returns true when the device is lost or a restart is
    	/// required, and throws RemuxException once the worker has stopped. Fast trace: the
    	/// accumulator goes 0 → 10, the next call runs PollHandlersFast and drops it to -90, and
    	/// nine more +10 steps bring it back to 0. That is one fast poll every 11 calls.
    	/// </summary>
    	public bool PollHandlers ()
        {
			    ISwe00.AvailabilityStatus status = default (ISwe00.AvailabilityStatus);

				if (! m_Inited)
				{
					return false;
				}

			    if (m_FastPollAcc > 0)
			    {
					PollHandlersFast ();
					m_FastPollAcc -= cUiFastPollTime;
			    }
				else
					m_FastPollAcc += 10;
           
			    // Trace with 5 handlers: 0 → 6 (the factor cUiPollTime / cUiPollTime is 1), the
			    // next call does the full poll and leaves -94, and sixteen +6 steps reach 2. So
			    // the full poll runs once every 17 calls, and more often as the handler count
			    // grows.
			    if (m_NormalPollAcc > 0)
			    {
					m_NormalPollAcc -= cUiFastPollTime;
					bool b;

					m_gSystemMonitor.DoSomething (ref status);
					if (status == ISwe00.AvailabilityStatus.E_SWE_STATUS_DEVICE_LOST)
					{
						System.GC.KeepAlive (this);
						return true;
					}
					// The handlers start on the first full poll after the application reports
					// started, which blocks this thread for the 4 s sleep plus all Init calls.
					if (m_gSystemMonitor.ApplicationStarted ()) 
					{
						if (! m_HandlersRunning)
						{
							// Put the thread to sleep for four seconds, so the system-application really gets started.
							System.Threading.Thread.Sleep (4000);
							InitAndStartHandlers ();
							m_HandlersRunning = true;
							m_gWorkerStoppedEvent.Reset ();
							m_gWorkThread.Start ();
						}
						// A zero-timeout check: a signalled event after the start means the worker
						// has exited, which here is treated as fatal.
						b = m_gWorkerStoppedEvent.WaitOne (0, false);
						if (b)
						{
							throw new RemuxException ("Worker stopped ");
						}

						if (m_gHandlers != null)
						{
							int len = m_gHandlers.Length;
							if (len > 0)
							{
								// Wraps the cursor: with 3 handlers it serves 0, 1, 2, 0 and so
								// on, one handler per full poll.
								if (m_iCurrentHandler >= len)
									m_iCurrentHandler = 0;
								m_gHandlers [m_iCurrentHandler].DoSomethingUI ();
								++m_iCurrentHandler;
							}
						}
					}
					return m_RestartRequired;
			    }
				else
				{
					m_NormalPollAcc = (m_NumHandlers + 1) * (cUiPollTime / cUiPollTime) + m_NormalPollAcc;
				}
				return m_RestartRequired;
			}

				/// <summary>
				/// Only file-input handlers get fast UI polling, and only while the worker side is
				/// running.
				/// </summary>
				private void PollHandlersFast ()
				{
					if (m_gSystemMonitor.ApplicationStarted () && m_HandlersRunning) 
					{
						for (int i = 0; i < m_gTsFileInHandlers.Length; i++)
						{
							m_gTsFileInHandlers [i].DoSomethingFastUI ();
						}
					}
					System.GC.KeepAlive (this);
				}

		/// <summary>
		/// Worker thread body. It gives every handler except the composers its worker-side setup,
		/// then loops until the stop event is set. Any exception logs the message and stack, sets
		/// the stopped event and ends the thread; PollHandlers turns that into a RemuxException.
		/// </summary>
		private void WorkThreadProc ()
        {
				LogTsIdDescrType[] logTsIds       = null;
				Dictionary<LogTsIdType, TsInConfigType>  tsInConfigs   = null;
				Dictionary<LogTsIdType, TsOutConfigType> tsOutConfigs  = null;
				bool sameLogTsIdPorts = false;
				int i;
				CIUnknownRcw iunkSystem = null;

				try
				{
					System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;

					Guid iid = new Guid (0xfa0d8fe0, 0x92d4, 0x11d4, 0xae, 0xb2, 0x00, 0x08, 0xc7, 0x72, 0xb7, 0xc4);

					// The worker builds its own wrapper here rather than using m_gIunkSystem, and
					// hands this one instance to all InitWorker calls.
					iunkSystem = new CIUnknownRcw (iid, 21);
					for (i = 0; i < m_gTsInHandlers.Length; i++)
					{
						m_gTsInHandlers [i].InitWorker (iunkSystem);
					}
					for (i = 0; i < m_gTsFileInHandlers.Length; i++)
					{
						m_gTsFileInHandlers [i].InitWorker (iunkSystem);
					}
					for (i = 0; i < m_gTblExHandlers.Length; i++)
					{
						m_gTblExHandlers [i].InitWorker (iunkSystem);
					}
					for (i = 0; i < m_gPidMapHandlers.Length; i++)
					{
						m_gPidMapHandlers [i].InitWorker (iunkSystem);
					}
					for (i = 0; i < m_gMuxHandlers.Length; i++)
					{
						m_gMuxHandlers [i].InitWorker (iunkSystem);
					}
					for (i = 0; i < m_gTblInsHandlers.Length; i++)
					{
						m_gTblInsHandlers [i].InitWorker (iunkSystem);
					}
					for (i = 0; i < m_gTsOutHandlers.Length; i++)
					{
						m_gTsOutHandlers [i].InitWorker (iunkSystem);
					}
				}
				catch (Exception e)
				{
					if (m_gLogging != null)
						if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
							m_gLogging.DebugLog (CLogging.LOG_LEVEL_ERRORS, e.Message.ToString () + "\n" + e.StackTrace.ToString ());
					m_gWorkerStoppedEvent.Set ();
					return;
				}


				// Records that the version loaded at construction has been taken up.
				m_gSharedConfigData.ProcessedVersion = m_ConfigDataVersionNr;

				// First run is like a new config	
				m_RemuxChange = RemuxChangeType.ConfigChanged | RemuxChangeType.TsInIfPars;
				// The 100 ms wait is the pass interval; it returns true once StopHandlers sets the
				// stop event, which ends the loop.
				while (! m_gStopWorkerEvent.WaitOne (cUiFastPollTime, false))
				{

					try
					{
						if (m_ConfigDataVersionNr != m_gSharedConfigData.VersionNr)
						{
							logTsIds      = null;
							tsInConfigs   = null;
							tsOutConfigs  = null;
							m_ConfigDataVersionNr = m_gSharedConfigData.GetConfig ( ref logTsIds, ref tsOutConfigs, ref tsInConfigs);
							// The new configuration is applied live only if the port mapping is
							// unchanged, since the handler counts and indices were built from the
							// old mapping.
							m_gLogTsIdMapper.CompareLogTsIdPortMapping (logTsIds, ref sameLogTsIdPorts);
							if (sameLogTsIdPorts)
							{
								m_RestartRequired = false;
								m_gWorkingConfigData.SetConfig (logTsIds, tsOutConfigs, tsInConfigs);
								m_gLogTsIdMapper.SetLogTsIdPortMapping (m_gWorkingConfigData.GetLogTsIdIoPortMappings ());
								m_RoRmxConfigs.ClearCurrentConfigErrors ();
								m_RoRmxConfigs.NewCurrentConfigSet (m_ConfigDataVersionNr);
								m_RemuxChange |= RemuxChangeType.ConfigChanged | RemuxChangeType.TsInIfPars;
								m_gSharedConfigData.ProcessedVersion = m_ConfigDataVersionNr;
							}
							else
							{
								// The version number is already updated above, so the same version
								// is not detected again; ProcessedVersion stays at the old value
								// and PollHandlers starts returning true.
								m_RestartRequired = true;
							}
						}

						
						// Fixed pipeline order per pass: live inputs, file inputs, table
						// extraction, composers, PID maps, muxes, four table-insert stages, then
						// outputs.
						for (i = 0; i < m_gTsInHandlers.Length; i++)
						{
							m_gTsInHandlers [i].DoSomethingWork (ref m_RemuxChange);
						}
						for (i = 0; i < m_gTsFileInHandlers.Length; i++)
						{
							m_gTsFileInHandlers [i].DoSomethingWork (ref m_RemuxChange);
						}
			
						for (i = 0; i < m_gTblExHandlers.Length; i++)
						{
							m_gTblExHandlers [i].DoSomethingWork (ref m_RemuxChange);
						}
						
						for (i = 0; i < m_gTsComposers.Length; i++)
						{
							m_gTsComposers [i].DoSomethingWork (ref m_RemuxChange);
						}

						for (i = 0; i < m_gPidMapHandlers.Length; i++)
						{
							m_gPidMapHandlers [i].DoSomethingWork (ref m_RemuxChange);
						}

						for (i = 0; i < m_gMuxHandlers.Length; i++)
						{
							m_gMuxHandlers [i].DoSomethingWork (ref m_RemuxChange);
						}

						for (i = 0; i < m_gTblInsHandlers.Length; i++)
						{
							// Each table-insert stage is its own loop, so every output completes
							// stage 1 before any output starts stage 2, and so on.
							m_gTblInsHandlers  [i].DoSomethingWork1 (ref m_RemuxChange);
						}
						for (i = 0; i < m_gTblInsHandlers.Length; i++)
						{
							m_gTblInsHandlers  [i].DoSomethingWork2 (ref m_RemuxChange);
						}
						for (i = 0; i < m_gTblInsHandlers.Length; i++)
						{
							m_gTblInsHandlers  [i].DoSomethingWork3 (ref m_RemuxChange);
						}
						for (i = 0; i < m_gTblInsHandlers.Length; i++)
						{
							m_gTblInsHandlers  [i].DoSomethingWork4 (ref m_RemuxChange);
						}
						for (i = 0; i < m_gTsOutHandlers.Length; i++)
						{
							m_gTsOutHandlers [i].DoSomethingWork (ref m_RemuxChange);
						}
					}
					catch (Exception e)
					{
						if (m_gLogging != null)
							if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
								m_gLogging.DebugLog (CLogging.LOG_LEVEL_ERRORS, e.Message.ToString () + "\n" + e.StackTrace.ToString ());
						m_gWorkerStoppedEvent.Set ();
						return;
					}
					// Change flags last only one pass; after a config change every handler sees
					// them once.
					m_RemuxChange = RemuxChangeType.NoChange;
				}
            
			m_gWorkerStoppedEvent.Set ();
			System.GC.KeepAlive (this);
        }

        /// <summary>
        /// Can be called from another thread while StopHandlers runs, so each array is read into a
        /// local and re-read after every call.
        /// </summary>
        public void SetCharCodeTable (DvbCharTable charCodeTable)
        {
			CTblExHandler[] tblHandlers;
			int i;
			// CTblExHandler-es
			tblHandlers = m_gTblExHandlers;
			if (tblHandlers != null)
			{
				for (i = 0; i < tblHandlers.Length; i++)
				{
					tblHandlers [i].SetCharCodeTable (charCodeTable);
					tblHandlers = m_gTblExHandlers;
					if (tblHandlers == null)
					{	// Catch StopHandlers() on separate thread
						break;
					}
				}
			}

			// CTsComposer
			CTsComposer[] tsComp;
			tsComp = m_gTsComposers;
			if (tsComp != null)
			{
				for (i = 0; i < tsComp.Length; i++)
				{
					tsComp [i].SetCharCodeTable (charCodeTable);
					tsComp = m_gTsComposers;
					if (tsComp == null)
					{	// Catch StopHandlers() on separate thread
						break;
					}
				}
			}
			System.GC.KeepAlive (this);			
		}
		
		#region Config info etc.

		/// <summary>
		/// The monitor and logger are updated unconditionally; handlers only while running,
		/// checking m_HandlersRunning and the array on every step.
		/// </summary>
		public void SetLogLevel (int iLogLevel)
		{
			IHandler[] handlers;
			int i;
			if (m_gLogging != null)
			{
				m_gLogging.SetLogLevel (iLogLevel);
			}

			if (m_gSystemMonitor != null)
			{
				m_gSystemMonitor.SetLogLevel (iLogLevel);
			}

			if (m_HandlersRunning)
			{
				for (i = 0; m_HandlersRunning; i++)
				{
					handlers = m_gHandlers;
					if (handlers == null || i >= handlers.Length)
					{	// Catch StopHandlers() on separate thread
						break;
					}
					handlers [i].SetLogLevel (iLogLevel);
				}
			}
			// Stored so the next call to InitAndStartHandlers passes the new level to the
			// handlers' Init.
			m_iLogLevel = iLogLevel;
		}

		/// <summary>
		/// Version parts map as Major, Minor, Build → bugFix, Revision → buildNr. The long name is
		/// "Title - Description", or just the title when there is no description attribute. Both
		/// names are empty strings when there is no title attribute.
		/// </summary>
		public static void GetAppInfo (ref string appName, ref string longAppName, ref int major, ref int minor, ref int bugFix, ref int buildNr)
		{
			System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
			System.Version ver = asm.GetName().Version;
			major = ver.Major;
			minor = ver.Minor;
			bugFix = ver.Build;
			buildNr = ver.Revision;
						
			appName = "";
			System.Reflection.AssemblyTitleAttribute[] titleAttrs = (System.Reflection.AssemblyTitleAttribute[])asm.GetCustomAttributes (typeof (System.Reflection.AssemblyTitleAttribute), false);
			if (titleAttrs.Length > 0)
			{
				appName = titleAttrs [0].Title;
			}
			longAppName = appName;
			System.Reflection.AssemblyDescriptionAttribute[] descAttrs = (System.Reflection.AssemblyDescriptionAttribute[])asm.GetCustomAttributes (typeof (System.Reflection.AssemblyDescriptionAttribute), false);
			if (descAttrs.Length > 0)
			{
				longAppName += " - " + descAttrs [0].Description;
			}
		}
		#endregion

		#region TsFileIn reader handling

		/// <summary>
		/// Forwards a remote-control message to the file player at playerIdx; the handler fills
		/// respMsg. The result is Success whenever the index is valid, whatever the handler did,
		/// and RcInvalidChannel when handlers are absent or the index is out of range.
		/// </summary>
		public RemoteControl.ResultCode TsFileInHandleRmcMsg (int playerIdx, RemoteControl.RcFilePlayerMsg msg, RemoteControl.RcReqMsg reqMsgIn, RemoteControl.ResultCode parseResult, ref RemoteControl.RcRespMsg respMsg)
		{
			if (m_gTsFileInHandlers != null && playerIdx >= 0 && playerIdx < m_gTsFileInHandlers.Length)
			{
				m_gTsFileInHandlers [playerIdx].HandleRmcMsg (msg, reqMsgIn, parseResult, ref respMsg);
				System.GC.KeepAlive (this);
				return RemoteControl.ResultCode.Success;
			}
			return RemoteControl.ResultCode.RcInvalidChannel;
		}
		#endregion

#region IDisposable
		public void Dispose ()
		{
			// The stop work is done here, so the finaliser is suppressed to avoid doing it a
			// second time.
			Dispose (true);
			System.GC.SuppressFinalize (this);
			System.GC.KeepAlive (this);
		}

#endregion
	}
}
