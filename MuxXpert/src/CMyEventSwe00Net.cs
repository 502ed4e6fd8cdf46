using System;
using System.Threading;
using ISwe00Wrapper;
using Logger;

internal class CMyEventSwe00Net : ISwe00Wrapper.CIEventSwe00Net
{
    private ISwe00.OperationalState m_OperationalState;
    private bool m_bOperationalStateChange;
    private ReaderWriterLock m_RwLock;

    /// <summary>
    /// Constructor for this class.
    /// </summary>
    public CMyEventSwe00Net()
    {
        bool bSuccessfulConstruction = false;

        try
        {
            m_RwLock = new ReaderWriterLock();
            m_OperationalState = ISwe00.OperationalState.OperationalStateNotReady;
            m_bOperationalStateChange = false;

            // Tell the object not to call Dispose() on this object if this constructor completes successfully.
            bSuccessfulConstruction = true;
        }
        finally
        {
            // If this constructor does not complete successfully, free any native resources.
            if (bSuccessfulConstruction == false)
            {
                Dispose(true);
            }
        }
    }

    /// <summary>
    /// Event listener method that gets called by MUX_SWE
    /// when it's operational state Changes (either failure or recovery).
    /// It saves the new state of MUX and notifies the main application of the change
    /// using a flag.
    /// </summary>
    /// <param >Notifier's iCookie</param>
    /// <param Id for this event subscription></param>
    /// <param The latest state of the machine></param>
    /// <returns></returns>
    public override int EventOperationalStateChanged(int iCookie, uint uiSubscriptionID, ISwe00.OperationalState eOperationalState)
    {
        m_RwLock.AcquireWriterLock(-1);
        m_OperationalState = eOperationalState;
        m_bOperationalStateChange = true;
        m_RwLock.ReleaseWriterLock();
        GC.KeepAlive(this);
        return 0;
    }

    /// <summary>
    /// This method is called in order to get the latest Operational State of MUX.
    /// </summary>
    /// <param Pointer to the Operational State></param>
    /// <returns>Returns true if the Operational state has changed 
    /// since the last invocation of this method.
    /// </returns>
    public bool GetOperationalState(out ISwe00.OperationalState reOperationalState)
    {
        m_RwLock.AcquireWriterLock(-1);
        reOperationalState = m_OperationalState;
        bool bOperationalStateChange = m_bOperationalStateChange;
        m_bOperationalStateChange = false;
        m_RwLock.ReleaseWriterLock();
        GC.KeepAlive(this);
        return bOperationalStateChange;
    }

    public void SetCurrentOperationalState(ISwe00.OperationalState eOperationalState)
    {
        m_RwLock.AcquireWriterLock(-1);
        if (!m_bOperationalStateChange)
        {
            m_OperationalState = eOperationalState;
        }
        m_RwLock.ReleaseWriterLock();
        GC.KeepAlive(this);
    }
}
