/*
 * Holds one port's identity and usage counters in public fields and owns a block of unmanaged
 * memory sized for a Dtapi.DtCaps, which m_iFlags points to. The constructor allocates the block
 * and Dispose releases it; nothing else here frees it, so callers must call Dispose when finished.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Local data structure to store port information
/// </summary>
internal unsafe class CTsPort : IDisposable
{
    public int m_iTypeNumber;
    public long m_liSerial;
    public IpAddressType m_IpAddress;
    public int m_iRelDvcNr;
    public int m_iPortNr;
    public int m_iChanType;
    public Dtapi.DtCaps* m_iFlags;
    public int m_iNumUsed;	// Number of ports used

    public CTsPort()
    {
        // AllocHGlobal returns uninitialized memory, so a default DtCaps is written into the block
        // before the pointer is stored.
        Dtapi.DtCaps* caps = (Dtapi.DtCaps*)Marshal.AllocHGlobal(sizeof(Dtapi.DtCaps));
        try
        {
            *caps = new Dtapi.DtCaps();
        }
        catch
        {
            // The block is not yet in m_iFlags, so Dispose could not reach it; it is freed here
            // before rethrowing.
            Marshal.FreeHGlobal((IntPtr)caps);
            throw;
        }
        this.m_iFlags = caps;
        GC.KeepAlive(this);
    }
    #region IDisposable Support

    private void FreeUnsafeResources() { FreeUnsafeResourcesUninlined(); }
    private void FreeUnsafeResourcesUninlined()
    {
        Marshal.FreeHGlobal((IntPtr)this.m_iFlags);
        // After this, a second Dispose passes IntPtr.Zero, which FreeHGlobal ignores.
        this.m_iFlags = null;
    }

    [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(
        global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) 
    {
        // Both branches free the same memory, so disposing does not change the result.
        if (disposing)
        {
            #region Free Unsafe Resources
            FreeUnsafeResourcesUninlined();
            #endregion
        }
        else
        {
            #region Free Unsafe Resources
            FreeUnsafeResourcesUninlined();
            #endregion
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
    #endregion
}
