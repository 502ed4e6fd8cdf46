using System.Runtime.InteropServices;
using ITsFileIn00Wrapper;
using System.Threading;

namespace MuxXpert
{
/// <summary>
/// <para>Event sink for the TS file input. Stores the file playing status
/// change and input buffer underflow events, so that they can be polled
/// later by the handler.</para>
/// </summary>
internal class CMyEventTsFileIn00Net : ITsFileIn00Wrapper.CIEventTsFileIn00Net
{
    // Storage for event notifications
    bool m_bFileChanged;
    bool m_bBufferUnderflow;
    ReaderWriterLock m_RwLock;

    public CMyEventTsFileIn00Net()
    {
        bool success = false;
        try
        {
            m_bFileChanged = false;
            m_RwLock = new ReaderWriterLock();
            success = true;
        }
        finally
        {
            if (!success)
                Dispose(true);
        }
    }

    /// <summary>
    /// <para>Any level of TsFileIn object informs, that file playing status has changed.</para>
    /// <para>The only task of this override is to store the Event.
    /// Later can be checked, by handler.</para>
    /// </summary>
    /// <param name="ulSubscriptionID">Subscription ID</param>
    /// <returns>Always 0</returns>
    public override int EventFilePlayingStatusChanged(uint ulSubscriptionID)
    {
        m_RwLock.AcquireWriterLock(-1);
        // Set status change boolean
        m_bFileChanged = true;
        m_RwLock.ReleaseWriterLock();
        return 0;
    }

    /// <summary>
    /// <para>This method asks, if the file status have changed
    /// since the last call, and resets the flag.</para>
    /// </summary>
    /// <returns>
    /// TRUE: if file playing status has changed
    ///   (file was start, stop, pause, continue, etc.) <para/>
    /// FALSE: if file playing status has NOT changed
    ///   (from the time, when method GetPlayingStatusChanged has been call last time.)</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetPlayingStatusChanged()
    {
        m_RwLock.AcquireWriterLock(-1);
        bool bRetVal = m_bFileChanged;
        // Set status change boolean
        m_bFileChanged = false;
        m_RwLock.ReleaseWriterLock();
        return (bRetVal);
    }

    /// <summary>
    /// <para>Any level of TsFileIn object informs, that input
    /// buffer is empty.</para>
    /// <para>The only task of this override is to store the Event.
    /// Later can be checked, by handler.</para>
    /// </summary>
    /// <param name="ulSubscriptionID">Subscription ID</param>
    /// <returns>Always 0</returns>
    public override int EventInputBufferUnderflow(uint ulSubscriptionID)
    {
        m_RwLock.AcquireWriterLock(-1);
        // Add new event
        m_bBufferUnderflow = true;
        m_RwLock.ReleaseWriterLock();
        return 0;
    }

    /// <summary>
    /// <para>This method asks, if the "Input Buffer Underflow" event
    /// has happened since last time, and resets the flag.</para>
    /// </summary>
    /// <returns>
    /// TRUE: if "Input Buffer Underflow" event has happened<para/>
    /// FALSE: if "Input Buffer Underflow" event has NOT happened</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetBufferUnderflowFlag()
    {
        m_RwLock.AcquireWriterLock(-1);
        bool bRetVal = m_bBufferUnderflow;
        // Set status change boolean
        m_bBufferUnderflow = false;
        m_RwLock.ReleaseWriterLock();
        return (bRetVal);
    }
};
}
