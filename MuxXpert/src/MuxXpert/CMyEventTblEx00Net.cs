/*
 * Buffers subtable-change notifications from EventSubTableChanged until a poller collects them
 * with GetChangedSubTables. Both methods use one lock. Batches that arrive between polls are
 * appended in arrival order, and each poll takes the whole buffer with the latest event time,
 * leaving the buffer empty.
 */
using ITblEx00Wrapper;
using System;

namespace MuxXpert
{
internal class CMyEventTblEx00Net : ITblEx00Wrapper.CIEventTblEx00Net
{
    // The changed subtables
    private ITblEx00.SubTableChangedType[] m_gChangedSubtables;

    // Object lock
    private readonly object m_Lock;

    // Current event timestamp
    private DateTime m_gEventTimeStamp;

    public CMyEventTblEx00Net()
    {
        m_Lock = new object();
        bool success = false;
        try
        {
            m_gChangedSubtables = null;
            success = true;
        }
        finally
        {
            if (!success)
                Dispose(true);
        }
    }

    public override int EventSubTableChanged(uint ulSubscriptionID, ITblEx00.SubTableChangedType[] gTable)
    {
        lock (m_Lock)
        {
            m_gEventTimeStamp = DateTime.UtcNow;
            // Changes not taken yet stay, the new ones after them
            if (m_gChangedSubtables != null)
            {
                int iNotTaken = m_gChangedSubtables.Length;
                // Example: 3 untaken entries plus a new batch of 2 grow the array to 5, and the
                // new entries are copied to indices 3 and 4.
                Array.Resize(ref m_gChangedSubtables, iNotTaken + gTable.Length);
                Array.Copy(gTable, 0, m_gChangedSubtables, iNotTaken, gTable.Length);
            }
            else
                m_gChangedSubtables = gTable;
        }
        return 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool GetChangedSubTables(ref ITblEx00.SubTableChangedType[] gTable, ref DateTime timeStamp)
    {
        lock (m_Lock)
        {
            gTable = m_gChangedSubtables;
            timeStamp = m_gEventTimeStamp;
            // Clearing here means each change is returned only once; a later poll with no new
            // event returns false and a null table.
            m_gChangedSubtables = null;
            return (gTable != null);
        }
    }
};


}
