using System;
using TridWrapper;
using DescriptorUtils;
using ISwe00Wrapper;
using IUnknownWrapper;
using RemuxControls;
using Logger;

/// <summary>
/// This class is a monitor class that implements functions that are needed to
/// signal the application of changes in the state of the MUX_SWE.
/// </summary>
public class CSystemMonitor : IDisposable
{
    private CMyEventSwe00Net m_gSystemEventHandler;
    private CISweApplication00Rcw m_gISweApp;
    private CIUnknownRcw m_gIunkRcw;
    private SystemStatus m_gSystemStatusControls;
    private bool m_bStop;
    private int m_iCookie;
    private UInt32 m_uiOperationalStateChanged;
	private CLogging m_gLogging;
    private ISwe00.AvailabilityStatus m_CurAvailStatus;
    private DateTime m_LastLoadTime = DateTime.MinValue;
    private TimeSpan m_LastCpuTime;

/// <summary>
/// Setloglevel
/// </summary>	
	public void SetLogLevel(int iLogLevel)
	{
		m_gLogging.SetLogLevel(iLogLevel);
		GC.KeepAlive(this);
		return;
	}

    /// <summary>
    /// Constructor for this class. This code is called whenever an object of this class
    /// type is created.
    /// </summary>
    public CSystemMonitor()
    {
        m_gISweApp = null;
        m_gSystemEventHandler = null;
        m_bStop = true;
    }

    /// <summary>
    /// Method to be called when  catastrophic error occurs and successive calls to functions
    /// will not succeed
    /// </summary>
    private void Die()
    {
        FreeResources();
    }

    /// <summary>
    /// This method is responsible for freeing of application resources.
    /// </summary>
    private void FreeResources()
    {
        m_bStop = true;
        if (m_gISweApp != null)
        {
            m_gISweApp.Dispose();
        }
        m_gISweApp = null;
        if (m_gSystemEventHandler != null)
        {
            m_gSystemEventHandler.Dispose();
        }
        m_gSystemEventHandler = null;
    }

    /// <summary>
    /// This method is responsible for initializing the SYSTEM SWE / 
    /// constructing various sub-modules and
    /// runtime objects used by MUX SWE and
    /// subscribing to its state changes. When it returns, the SYSTEM SWE object could be placed in any of these three states:
    /// Uninitialized, NonOperational or Operational.
    /// </summary>
    public void InitSystem(ref CIUnknownRcw rgIunkRcw, SystemStatus gSystemStatusControls, LogHandlerType gSendEventLog, LogHandlerType gSendDebugLog, int iLogLevel)
    {
		m_gLogging = new CLogging(gSendEventLog, gSendDebugLog, iLogLevel);
        rgIunkRcw = null;
        try
        {
            // Get the RCW (not the mx00 Class factory for the MUX SWE.)
            Guid rclsid = new Guid(4195229856u, (UInt16)37588, (UInt16)4564, 174, 178, 0, 8, 199, 114, 183, 196);
            m_gIunkRcw = new CIUnknownRcw(rclsid, 21);

            //Get the ISweApplication interface 
            m_gISweApp = new CISweApplication00Rcw(m_gIunkRcw);

			if (m_gLogging != null && m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
				m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "InitSystem() Got ISweApplication()");

            rgIunkRcw = m_gIunkRcw;
            m_gSystemStatusControls = gSystemStatusControls;
            m_CurAvailStatus = ISwe00.AvailabilityStatus.AvailabilityStatusFail;
            if (gSystemStatusControls != null)
            {
                gSystemStatusControls.InitSystemStatus();
                m_gSystemStatusControls.SetAvailabilityStatus(m_CurAvailStatus);
                m_gSystemStatusControls.SetCpuLoad(0);
            }

            // Subscribe for MUX state events.
            m_gSystemEventHandler = new CMyEventSwe00Net();
            int retVal = m_gISweApp.Advice(m_gSystemEventHandler, ref m_iCookie);

            
			if (retVal != 0)
            {
                throw new RemuxException("System::Advice() Failure, " +
					"ErrorCode : " + retVal.ToString("X"));
            }

            ISwe00.OperationalState hr = default(ISwe00.OperationalState);
            retVal = m_gISweApp.SubscribeEventOperationalStateChanged(m_iCookie, ref m_uiOperationalStateChanged, ref hr);
            if (retVal != 0)
            {
                throw new RemuxException("System::SubscribeEventOperationalStateChanged() Failure, " +
					"ErrorCode : " + retVal.ToString("X"));
            }

            m_gSystemEventHandler.SetCurrentOperationalState(hr);
            m_bStop = false;
        }
        catch (Exception ex)
        {
			m_gLogging.EventLog("Remux-subsytem Init failure" + ex.Message);

			if (m_gLogging != null && m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
				m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "Remux-subsytem Init failure" + '\n' + ex.Message + '\n' + ex.StackTrace);

			throw new RemuxException(ex.Message);
		}

		GC.KeepAlive(this);
		return;
    }

    /// <summary>
    /// This method is responsible for starting off the SYSTEM
    /// SWE. The Application object and the Event Sink
    /// object would have been constructed and initialized
    /// by now.
    /// </summary>
    public void StartApplication()
    {
        try
        {
            // Activate the Application object of SYSTEM SWE.
            int retVal = m_gISweApp.Start();
            if (retVal < 0)
            {
                throw new RemuxException("System::Start() Failure, " +
					"ErrorCode : " + retVal.ToString("X"));
            }
			m_gLogging.EventLog("Starting Remux-subsytem");
		}
		catch (Exception ex)
        {
			m_gLogging.EventLog("Remux-subsytem Init failure" + '\n' + '\t' + ex.Message);

			if (m_gLogging != null && m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
				m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "Remux-subsytem Init failure" + '\n' + ex.Message + '\n' + ex.StackTrace);

			throw new RemuxException(ex.Message);
		}

		GC.KeepAlive(this);
		return;
    }

    /// <summary>
    /// Polled from the UI timer: takes over an operational state change that the event sink
    /// received, and shows the availability and the CPU load.
    /// </summary>
    public void DoSomething(ref ISwe00.AvailabilityStatus rStatus)
    {
        ISwe00.OperationalState eOperationalState;
        if (!m_bStop && m_gSystemEventHandler.GetOperationalState(out eOperationalState))
        {
            ISwe00.AvailabilityStatus eShownStatus;
            switch (eOperationalState)
            {
                case ISwe00.OperationalState.OperationalStateRunning:
                    m_CurAvailStatus = ISwe00.AvailabilityStatus.ASI_OK;
                    eShownStatus = ISwe00.AvailabilityStatus.AS_AVAILABLE;
                    break;
                case ISwe00.OperationalState.OperationalStateStopped:
                    m_CurAvailStatus = ISwe00.AvailabilityStatus.E_SWE_STATUS_SYSTEM_STOPPED;
                    eShownStatus = ISwe00.AvailabilityStatus.AS_EXIT;
                    break;
                default:
                    m_CurAvailStatus = ISwe00.AvailabilityStatus.ASI_Service_Temporarily;
                    eShownStatus = ISwe00.AvailabilityStatus.AS_INIT;
                    break;
            }
            if (m_gSystemStatusControls != null)
                m_gSystemStatusControls.SetAvailabilityStatus(eShownStatus);
        }

        // CPU load of the engine (in this process) since the previous poll
        System.Diagnostics.Process gProcess = System.Diagnostics.Process.GetCurrentProcess();
        DateTime now = DateTime.UtcNow;
        TimeSpan cpuTime = gProcess.TotalProcessorTime;
        double dWallMs = (now - m_LastLoadTime).TotalMilliseconds;
        if (m_gSystemStatusControls != null && dWallMs > 0 && m_LastLoadTime != DateTime.MinValue)
            m_gSystemStatusControls.SetCpuLoad((cpuTime - m_LastCpuTime).TotalMilliseconds * 100.0
                                               / (dWallMs * Environment.ProcessorCount));
        m_LastLoadTime = now;
        m_LastCpuTime = cpuTime;

        rStatus = m_CurAvailStatus;
        GC.KeepAlive(this);
    }

    /// <summary>
    /// True once the engine reports that it runs.
    /// </summary>
    public bool ApplicationStarted()
    {
        return !m_bStop && m_CurAvailStatus == ISwe00.AvailabilityStatus.ASI_OK;
    }

    /// <summary>
    /// Ends the subscription to the engine's state events and releases the engine application.
    /// </summary>
    public void ShutDownSystem()
    {
        m_CurAvailStatus = ISwe00.AvailabilityStatus.E_SWE_STATUS_SYSTEM_STOPPED;
        FreeResources();
    }

    /// <summary>
    /// This method returns the current availability status of the SYSTEM SWE.
    /// </summary>
    public ISwe00.AvailabilityStatus GetCurrentStatus()
    {
        return m_CurAvailStatus;    
    }

    /// <summary>
    /// This method is responsible for stopping the SYSTEM
    /// SWE. The Application object and the Event Sink
    /// object would have been constructed and initialized
    /// by now.
    /// </summary>
    public void StopApplication()
    {
		m_gLogging.EventLog("Stopping Remux-subsystem");

		try
        {
            int retVal = m_gISweApp.Stop();
            if (retVal != 0)
            {
                throw new RemuxException("System::Stop() Failure, " +
					"ErrorCode : " + retVal.ToString("X"));
            }
        }
        catch (Exception ex)
        {
			m_gLogging.EventLog("Remux-subsytem Stop failure" + '\n' + '\t' + ex.Message);

			if (m_gLogging != null && m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
				m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "Remux-subsytem Stop failure" + "\n" + ex.Message + '\n' + ex.StackTrace);
				
		}

		GC.KeepAlive(this);
		return;
    }

    //*************************************
    //IDispose Interface
    //*************************************
    /// <summary>
    /// Releases the resources that are held by the wrapper.
    /// </summary>
    /// <param Indicates if Dispose was explicitly called. True if called explicitly, false otherwise></param>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose(bool isDisposing)
    {
        // What gets disposed depends on what caused the Dispose method to be called.
        if (isDisposing == true)
        {
            Die();
        }
        else
        {
            Die();
        }
    }

    /// <summary>
    /// Called from user's code.
    /// </summary>
    public void Dispose()
    {
        // The last parameter determines how certain attributes are removed from GC's queue.
        // If the object is explicitly cleaned up or being called by GC (which determines if any objects in
        //    its queue need cleaned up) we don't want to destroy our references to other objects.
        // When called by GC, our reference to other objects will be cleaned up when that reference is finalized
        //    by GC.
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
