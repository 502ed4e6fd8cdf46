/*
 * Sets up an output stream's settings by building brace-wrapped parameter strings and passing them
 * by name through SetTsoParam to the native output control. It also obtains and releases the
 * native interface and reads record and IP-link status. Each typed setter first checks that m_pItf
 * is usable and throws WrapperException if not. Enums are sent as their integer values and bools
 * as 1 or 0.
 */
using System;
using System.Runtime.InteropServices;
using ITsOut00;
using TridWrapper;

using IUnknownWrapper;

namespace ITsOut00Wrapper
{
  public unsafe partial class CIControlTsOut00Rcw
  {
    public CIControlTsOut00Rcw(CIUnknownRcw gIunkRcw)
    {
      // Obtains the native output interface, which every method below uses through m_pItf.
      this.m_pItf = NativeModule.QueryInterface<CIControlTsOut00>(gIunkRcw);
    }
    ~CIControlTsOut00Rcw()
    {
      this.Destroy();
    }
    private void ReleaseInterface()
    {
      // Releases the interface once and clears the pointer, so a later call does nothing.
      if (this.m_pItf != null) {
        NativeModule.Release(this.m_pItf);
        this.m_pItf = null;
      }
    }
    public int SetOutputEnable(int iOutTsIdx, [MarshalAs(UnmanagedType.U1)] bool bEnable, ValueType gUtcTime, CTrid gTrid)
    {
      // Each setter here needs a non-null pointer whose first 32-bit word is nonzero; otherwise it
      // throws WrapperException and SetTsoParam is never called.
      if (this.m_pItf != null && *(int*)this.m_pItf != 0) {
        GC.KeepAlive(this);
        return this.SetTsoParam(iOutTsIdx, "OutputEnable", "{" + (bEnable ? 1 : 0) + "}", gUtcTime, gTrid);
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetTxMode(int iOutTsIdx, TxMode TransmitMode, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null && *(int*)this.m_pItf != 0) {
        GC.KeepAlive(this);
        // The enum goes out as its integer value, so a mode whose value is 2 is sent as "{2}".
        return this.SetTsoParam(iOutTsIdx, "TxMode", "{" + (int)TransmitMode + "}", gUtcTime, gTrid);
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetBitrate(int iOutTsIdx, ClockGenMode ExtClock, int iBitrate, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null && *(int*)this.m_pItf != 0) {
        GC.KeepAlive(this);
        // Clock mode and bitrate share one pair of braces: a clock mode of 1 with 38000000 gives
        // "{1,38000000}".
        return this.SetTsoParam(iOutTsIdx, "Bitrate", "{" + (int)ExtClock + "," + iBitrate + "}", gUtcTime, gTrid);
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetRfControl(int iOutTsIdx, long liRfRate, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null && *(int*)this.m_pItf != 0) {
        GC.KeepAlive(this);
        // The RF rate is a long, written out in full decimal.
        return this.SetTsoParam(iOutTsIdx, "RfControl", "{" + liRfRate + "}", gUtcTime, gTrid);
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetModControl(int iOutTsIdx, ModType Modulation, int iParXtra0, int iParXtra1, int iParXtra2, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null && *(int*)this.m_pItf != 0) {
        GC.KeepAlive(this);
        // Four values separated by commas with no spaces, the modulation's integer first, for
        // example "{3,0,1,2}".
        return this.SetTsoParam(iOutTsIdx, "ModControl", "{" + (int)Modulation + "," + iParXtra0 + "," + iParXtra1 + "," + iParXtra2 + "}", gUtcTime, gTrid);
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetModControl(int iOutTsIdx, ValueType dvbt2Pars, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null && *(int*)this.m_pItf != 0) {
        // The boxed value must be a Dvbt2Pars: any other type throws InvalidCastException and null
        // throws NullReferenceException, both before any string is built.
        Dvbt2Pars pars = (Dvbt2Pars)dvbt2Pars;
        Dvbt2T2GeneralType g = pars.General;
        Dvbt2FefType f = pars.Fef;
        Dvbt2PlpType p = pars.Plp0;
        // Four groups inside one outer pair of braces, separated by ", ": 12 general values, then
        // frame count and data symbols, then 7 FEF values, then 9 values of PLP 0. The shape is
        // "{{...}, {n, m}, {...}, {...}}".
        string value = "{{" + string.Join(", ", (int)g.Bandwidth, g.ExtBandwidth ? 1 : 0, (int)g.FftMode, (int)g.GuardInterval,
            (int)g.L1Modulation, g.PilotPattern, (int)g.Papr, (int)g.Miso, g.NetworkId, g.T2SystemId, g.CellId, g.Frequency)
          + "}, {" + pars.T2Frame.NumT2Frames + ", " + pars.T2Frame.NumDataSymbols
          + "}, {" + string.Join(", ", f.Enable ? 1 : 0, f.FefType, f.S1, f.S2, (int)f.Signal, f.Length, f.Interval)
          + "}, {" + string.Join(", ", (int)p.Modulation, (int)p.CodeRate, (int)p.Fec, p.IlType, p.IlLength, p.Issy ? 1 : 0,
            p.Hem ? 1 : 0, p.Rotation ? 1 : 0, p.NumBlocks) + "}}";
        GC.KeepAlive(this);
        return this.SetTsoParam(iOutTsIdx, "ModControlDvbt2", value, gUtcTime, gTrid);
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetModControlDvbc2(int iOutTsIdx, ValueType dvbc2Pars, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null && *(int*)this.m_pItf != 0) {
        // As in the DVB-T2 form, unboxing throws on a wrong type or on null.
        Dvbc2Pars pars = (Dvbc2Pars)dvbc2Pars;
        Dvbc2GeneralType g = pars.General;
        Dvbc2DSliceParsType d = pars.DSlice0;
        Dvbc2PlpParsType p = d.Plp0;
        // The nesting differs from DVB-T2: the 9 PLP 0 values sit inside the data-slice group,
        // after its 6 values, giving "{{8 general}, {6 slice, {9 plp}}}"; only DSlice0 and its
        // Plp0 are sent.
        string value = "{{" + string.Join(", ", (int)g.Bandwidth, g.C2Bandwidth, g.StartFrequency, (int)g.GuardInterval,
            g.ReservedTone ? 1 : 0, (int)g.L1TiMode, g.NetworkId, g.C2SystemId)
          + "}, {" + string.Join(", ", (int)d.Type, d.TunePosition, d.OffsetLeft, d.OffsetRight, (int)d.FecHdr, (int)d.TiDepth)
          + ", {" + string.Join(", ", (int)p.Modulation, (int)p.CodeRate, (int)p.Fec, p.Issy ? 1 : 0, p.IssyBufs, p.Hem ? 1 : 0,
            p.Npd ? 1 : 0, p.HeaderCounter, p.TsRate) + "}}}";
        GC.KeepAlive(this);
        return this.SetTsoParam(iOutTsIdx, "ModControlDvbc2", value, gUtcTime, gTrid);
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetTsoParam(int iOutTsIdx, string gParName, string gParValue, ValueType gUtcTime, CTrid gTrid)
    {
      // Every setter above ends here; the name and string go to the native SetTsoParam, and its
      // result code comes back unchanged.
      int result = this.m_pItf->SetTsoParam(iOutTsIdx, gParName, gParValue);
      GC.KeepAlive(this);
      return result;
    }
    public int GetTsRecordStatus(int iOutTsIdx, ref RecordStatus eRecordStatus, ref long liFileSize, [MarshalAs(UnmanagedType.U1)] ref bool bRecording)
    {
      // The record state, file size and recording flag are written back through the refs.
      int result = this.m_pItf->GetTsRecordStatus(iOutTsIdx, ref eRecordStatus, ref liFileSize, ref bRecording);
      GC.KeepAlive(this);
      return result;
    }
    public int GetIpLinkStatus(int iOutTsIdx, ref IpLinkStatus eIpLinkStatus)
    {
      int result = this.m_pItf->GetIpLinkStatus(iOutTsIdx, ref eIpLinkStatus);
      GC.KeepAlive(this);
      return result;
    }
  }
}
