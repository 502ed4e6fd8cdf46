/*
 * Wraps a native output-control interface pointer and exposes typed setters for one
 * transport-stream output, selected by index. Most public methods are short overloads that pass
 * null for the missing time and CTrid arguments and forward to a fuller overload. The full
 * overloads for output level, recording, ISDB-T and ISDB-S modulation and IP settings check the
 * pointer, format their arguments into a brace-delimited text value, and hand it with a fixed
 * parameter name to the five-argument SetTsoParam. A null pointer, or one whose first 32-bit word
 * is zero, makes them throw WrapperException. Both Dispose paths end in ReleaseInterface.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using ITsOut00;
using TridWrapper;

using IUnknownWrapper;

namespace ITsOut00Wrapper
{
  public unsafe partial class CIControlTsOut00Rcw : IDisposable
  {
    /// <summary>
    /// The full overloads treat this pointer as usable only when it is non-null and the first int
    /// it points to is nonzero, and they check this before formatting anything.
    /// </summary>
    private CIControlTsOut00* m_pItf;
    /// <summary>
    /// This has the same effect as either branch of Dispose(bool): it only calls ReleaseInterface.
    /// </summary>
    private void Destroy()
    {
      this.ReleaseInterface();
    }
    /// <summary>
    /// Each short overload in this file adds null for gUtcTime and then for gTrid, so the fullest
    /// overload alone decides how a missing time or CTrid is handled.
    /// </summary>
    public int SetOutputEnable(int iOutTsIdx, [MarshalAs(UnmanagedType.U1)] bool bEnable)
    {
      return this.SetOutputEnable(iOutTsIdx, bEnable, null, null);
    }
    public int SetOutputEnable(int iOutTsIdx, [MarshalAs(UnmanagedType.U1)] bool bEnable, ValueType gUtcTime)
    {
      return this.SetOutputEnable(iOutTsIdx, bEnable, gUtcTime, null);
    }
    public int SetTxMode(int iOutTsIdx, TxMode TransmitMode)
    {
      return this.SetTxMode(iOutTsIdx, TransmitMode, null, null);
    }
    public int SetTxMode(int iOutTsIdx, TxMode TransmitMode, ValueType gUtcTime)
    {
      return this.SetTxMode(iOutTsIdx, TransmitMode, gUtcTime, null);
    }
    public int SetBitrate(int iOutTsIdx, ClockGenMode ExtClock, int iBitrate)
    {
      return this.SetBitrate(iOutTsIdx, ExtClock, iBitrate, null, null);
    }
    public int SetBitrate(int iOutTsIdx, ClockGenMode ExtClock, int iBitrate, ValueType gUtcTime)
    {
      return this.SetBitrate(iOutTsIdx, ExtClock, iBitrate, gUtcTime, null);
    }
    public int SetOutputLevel(int iOutTsIdx, int iLeveldBm)
    {
      return this.SetOutputLevel(iOutTsIdx, iLeveldBm, null, null);
    }
    public int SetOutputLevel(int iOutTsIdx, int iLeveldBm, ValueType gUtcTime)
    {
      return this.SetOutputLevel(iOutTsIdx, iLeveldBm, gUtcTime, null);
    }
    /// <summary>
    /// The level is sent as text under the name "OutputLevel": for example, -10 becomes "{-10}".
    /// </summary>
    public int SetOutputLevel(int iOutTsIdx, int iLeveldBm, ValueType gUtcTime, CTrid gTrid)
    {
      // When either check fails, control falls through to the WrapperException below, so nothing
      // is sent.
      if (this.m_pItf != null) {
        string value;
        if (*(int*)this.m_pItf != 0) {
          value = $"{{{iLeveldBm}}}";
          // This keeps the wrapper reachable at least until after the pointer checks, so it is not
          // finalized while they read m_pItf.
          GC.KeepAlive(this);
          return this.SetTsoParam(iOutTsIdx, "OutputLevel", value, gUtcTime, gTrid);
        }
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetTsRecordControl(int iOutTsIdx, string gFilename, [MarshalAs(UnmanagedType.U1)] bool bRecordOnOff, long iMaxFileSize)
    {
      return this.SetTsRecordControl(iOutTsIdx, gFilename, bRecordOnOff, iMaxFileSize, null, null);
    }
    public int SetTsRecordControl(int iOutTsIdx, string gFilename, [MarshalAs(UnmanagedType.U1)] bool bRecordOnOff, long iMaxFileSize, ValueType gUtcTime)
    {
      return this.SetTsRecordControl(iOutTsIdx, gFilename, bRecordOnOff, iMaxFileSize, gUtcTime, null);
    }
    /// <summary>
    /// The value holds the file name, 1 or 0 for the on/off flag, and the size limit: "rec.ts",
    /// true and 1000 give "{rec.ts,1,1000}".
    /// </summary>
    public int SetTsRecordControl(int iOutTsIdx, string gFilename, [MarshalAs(UnmanagedType.U1)] bool bRecordOnOff, long iMaxFileSize, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null) {
        string value;
        if (*(int*)this.m_pItf != 0) {
          value = "{" + gFilename + "," + (bRecordOnOff ? 1 : 0) + "," + iMaxFileSize + "}";
          GC.KeepAlive(this);
          return this.SetTsoParam(iOutTsIdx, "TsRecordControl", value, gUtcTime, gTrid);
        }
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetRfControl(int iOutTsIdx, long liRfRate)
    {
      return this.SetRfControl(iOutTsIdx, liRfRate, null, null);
    }
    public int SetRfControl(int iOutTsIdx, long liRfRate, ValueType gUtcTime)
    {
      return this.SetRfControl(iOutTsIdx, liRfRate, gUtcTime, null);
    }
    public int SetModControl(int iOutTsIdx, ValueType dvbt2Pars)
    {
      return this.SetModControl(iOutTsIdx, dvbt2Pars, null, null);
    }
    public int SetModControl(int iOutTsIdx, ValueType dvbt2Pars, ValueType gUtcTime)
    {
      return this.SetModControl(iOutTsIdx, dvbt2Pars, gUtcTime, null);
    }
    public int SetModControlDvbc2(int iOutTsIdx, ValueType dvbc2Pars)
    {
      return this.SetModControlDvbc2(iOutTsIdx, dvbc2Pars, null, null);
    }
    public int SetModControlDvbc2(int iOutTsIdx, ValueType dvbc2Pars, ValueType gUtcTime)
    {
      return this.SetModControlDvbc2(iOutTsIdx, dvbc2Pars, gUtcTime, null);
    }
    public int SetModControlIsdbt(int iOutTsIdx, ValueType gIsdbtPars)
    {
      return this.SetModControlIsdbt(iOutTsIdx, gIsdbtPars, null, null);
    }
    public int SetModControlIsdbt(int iOutTsIdx, ValueType gIsdbtPars, ValueType gUtcTime)
    {
      return this.SetModControlIsdbt(iOutTsIdx, gIsdbtPars, gUtcTime, null);
    }
    /// <summary>
    /// gIsdbtPars must hold a boxed IsdbtPars. Another type throws InvalidCastException, and null
    /// fails at the first unboxing, before anything is sent.
    /// </summary>
    public int SetModControlIsdbt(int iOutTsIdx, ValueType gIsdbtPars, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null) {
        StringBuilder stringBuilder;
        if (*(int*)this.m_pItf != 0) {
          stringBuilder = new StringBuilder("{");
          // These are the seven top-level fields. Bools are written as 1 or 0 and enums as their
          // integer values, and each field is followed by ", ".
          stringBuilder.AppendFormat("{0}, {1}, {2}, {3}, {4}, {5}, {6}, ", new object[7]
          {
            (((IsdbtPars)gIsdbtPars).m_DoMux) ? 1 : 0,
            (int)((IsdbtPars)gIsdbtPars).m_BType,
            ((IsdbtPars)gIsdbtPars).m_Mode,
            (int)((IsdbtPars)gIsdbtPars).m_Guard,
            (((IsdbtPars)gIsdbtPars).m_PartialRx) ? 1 : 0,
            (((IsdbtPars)gIsdbtPars).m_Emergency) ? 1 : 0,
            ((IsdbtPars)gIsdbtPars).m_IipPid
          });
          // The first brace opens the group of the three layers, and the second opens layer A.
          stringBuilder.Append("{");
          stringBuilder.Append("{ ");
          stringBuilder.AppendFormat("{0}, {1}, {2}, {3}", new object[4]
          {
            ((IsdbtPars)gIsdbtPars).m_LayerAPars.m_NumSegments,
            (int)((IsdbtPars)gIsdbtPars).m_LayerAPars.m_Modulation,
            (int)((IsdbtPars)gIsdbtPars).m_LayerAPars.m_CodeRate,
            ((IsdbtPars)gIsdbtPars).m_LayerAPars.m_TimeInterleave
          });
          stringBuilder.Append(" }, {");
          stringBuilder.AppendFormat("{0}, {1}, {2}, {3}", new object[4]
          {
            ((IsdbtPars)gIsdbtPars).m_LayerBPars.m_NumSegments,
            (int)((IsdbtPars)gIsdbtPars).m_LayerBPars.m_Modulation,
            (int)((IsdbtPars)gIsdbtPars).m_LayerBPars.m_CodeRate,
            ((IsdbtPars)gIsdbtPars).m_LayerBPars.m_TimeInterleave
          });
          stringBuilder.Append(" }, {");
          stringBuilder.AppendFormat("{0}, {1}, {2}, {3}", new object[4]
          {
            ((IsdbtPars)gIsdbtPars).m_LayerCPars.m_NumSegments,
            (int)((IsdbtPars)gIsdbtPars).m_LayerCPars.m_Modulation,
            (int)((IsdbtPars)gIsdbtPars).m_LayerCPars.m_CodeRate,
            ((IsdbtPars)gIsdbtPars).m_LayerCPars.m_TimeInterleave
          });
          // This closes layer C and the layer group, then opens the PID-to-layer map.
          stringBuilder.Append(" } }, {");
          // A null or empty map is written as an empty brace pair, "{ }".
          if (((IsdbtPars)gIsdbtPars).m_Pid2Layer != null && ((IsdbtPars)gIsdbtPars).m_Pid2Layer.Count > 0) {
            stringBuilder.Append("{ ");
            Dictionary<int, IsdbtLayer>.Enumerator enumerator = ((IsdbtPars)gIsdbtPars).m_Pid2Layer.GetEnumerator();
            if (enumerator.MoveNext()) {
              KeyValuePair<int, IsdbtLayer> current = default(KeyValuePair<int, IsdbtLayer>);
              do {
                current = enumerator.Current;
                // Each entry is written as "pid, layer" followed by the separator " }, { ", so
                // every entry, including the last, ends with a separator that the Remove below
                // trims.
                stringBuilder.AppendFormat("{0}, {1}", current.Key, (int)current.Value);
                stringBuilder.Append(" }, { ");
              }
              while (enumerator.MoveNext());
            }
            // Length - 4 points at the comma of the trailing separator, and three characters are
            // removed, which drops ", {". For one entry (256, 1), the map ends as "{{ 256, 1 }  }"
            // after the next Append.
            stringBuilder.Remove(stringBuilder.Length - 4, 3);
          }
          stringBuilder.Append(" }");
          // The layer for PIDs absent from the map is written last, as an integer, before the
          // closing brace.
          stringBuilder.AppendFormat(", {0}", (int)((IsdbtPars)gIsdbtPars).m_LayerOther);
          stringBuilder.Append(" }");
          int result = this.SetTsoParam(iOutTsIdx, "ModControlIsdbt", stringBuilder.ToString(), gUtcTime, gTrid);
          GC.KeepAlive(this);
          return result;
        }
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetModControl(int iOutTsIdx, IsdbsPars gIsdbsPars)
    {
      return this.SetModControl(iOutTsIdx, gIsdbsPars, null, null);
    }
    public int SetModControl(int iOutTsIdx, IsdbsPars gIsdbsPars, ValueType gUtcTime)
    {
      return this.SetModControl(iOutTsIdx, gIsdbsPars, gUtcTime, null);
    }
    /// <summary>
    /// Here the parameters are typed, so no cast is needed. The loops below index fixed positions:
    /// m_RelTs2TsId needs 8 entries, m_Slot2RelTs 48, and m_LayerPars 4. Shorter arrays throw
    /// IndexOutOfRangeException, and extra entries are ignored.
    /// </summary>
    public int SetModControl(int iOutTsIdx, IsdbsPars gIsdbsPars, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null) {
        StringBuilder stringBuilder;
        if (*(int*)this.m_pItf != 0) {
          stringBuilder = new StringBuilder("{");
          stringBuilder.AppendFormat("{0}, {1}, ", new object[2]
          {
            (gIsdbsPars.m_DoMux) ? 1 : 0,
            (gIsdbsPars.m_Emergency) ? 1 : 0
          });
          stringBuilder.Append("{ ");
          // Entries 0 to 6 get a trailing comma, and entry 7 is appended without one, so the list
          // is "{ a,b,…,h }" with no dangling comma.
          for (int i = 0; i < 7; i++) {
            stringBuilder.AppendFormat("{0},", gIsdbsPars.m_RelTs2TsId[i]);
          }
          stringBuilder.AppendFormat("{0}", gIsdbsPars.m_RelTs2TsId[7]);
          stringBuilder.Append(" }, {");
          // This uses the same pattern for the 48 slots: 47 entries with commas, then slot 47
          // alone.
          for (int j = 0; j < 47; j++) {
            stringBuilder.AppendFormat("{0},", gIsdbsPars.m_Slot2RelTs[j]);
          }
          stringBuilder.AppendFormat("{0}", gIsdbsPars.m_Slot2RelTs[47]);
          stringBuilder.Append(" }, { ");
          // Layers 0 to 2 are each written as "{ slots, modcod }, ". For example, 4 slots with
          // mod-cod 2 gives "{ 4, 2 }, ".
          for (int k = 0; k < 3; k++) {
            stringBuilder.Append("{ ");
            IsdbsLayerPars[] layerPars = gIsdbsPars.m_LayerPars;
            int num = k;
            stringBuilder.AppendFormat("{0}, {1}", layerPars[num].m_NumSlots, (int)layerPars[num].m_ModCod);
            stringBuilder.Append(" }, ");
          }
          // Layer 3 is written without the trailing comma, and " } } }" then closes the layer list
          // and the whole value.
          stringBuilder.Append("{ ");
          IsdbsLayerPars[] layerPars2 = gIsdbsPars.m_LayerPars;
          int num2 = 3;
          stringBuilder.AppendFormat("{0}, {1}", layerPars2[num2].m_NumSlots, (int)layerPars2[num2].m_ModCod);
          stringBuilder.Append(" } } }");
          // The value goes out under the name "ModControlIsdbs", even though this overload is
          // called SetModControl.
          int result = this.SetTsoParam(iOutTsIdx, "ModControlIsdbs", stringBuilder.ToString(), gUtcTime, gTrid);
          GC.KeepAlive(this);
          return result;
        }
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    public int SetModControl(int iOutTsIdx, ModType Modulation, int iParXtra0, int iParXtra1, int iParXtra2)
    {
      return this.SetModControl(iOutTsIdx, Modulation, iParXtra0, iParXtra1, iParXtra2, null, null);
    }
    public int SetModControl(int iOutTsIdx, ModType Modulation, int iParXtra0, int iParXtra1, int iParXtra2, ValueType gUtcTime)
    {
      return this.SetModControl(iOutTsIdx, Modulation, iParXtra0, iParXtra1, iParXtra2, gUtcTime, null);
    }
    /// <summary>
    /// These two overloads fill null time and CTrid for the five-argument SetTsoParam, which all
    /// the formatted setters above call.
    /// </summary>
    public int SetTsoParam(int iOutTsIdx, string gParName, string gParValue)
    {
      return this.SetTsoParam(iOutTsIdx, gParName, gParValue, null, null);
    }
    public int SetTsoParam(int iOutTsIdx, string gParName, string gParValue, ValueType gUtcTime)
    {
      return this.SetTsoParam(iOutTsIdx, gParName, gParValue, gUtcTime, null);
    }
    public int SetIpPars(int iOutTsIdx, byte Ip0, byte Ip1, byte Ip2, byte Ip3, uint Port, int TimeToLive, int NumTpPerIp, IpProtocol Protocol, int DiffServ, IpFecMode FecMode, int FecNumRows, int FecNumCols, int Flags)
    {
      return this.SetIpPars(iOutTsIdx, Ip0, Ip1, Ip2, Ip3, Port, TimeToLive, NumTpPerIp, Protocol, DiffServ, FecMode, FecNumRows, FecNumCols, Flags, null, null);
    }
    public int SetIpPars(int iOutTsIdx, byte Ip0, byte Ip1, byte Ip2, byte Ip3, uint Port, int TimeToLive, int NumTpPerIp, IpProtocol Protocol, int DiffServ, IpFecMode FecMode, int FecNumRows, int FecNumCols, int Flags, ValueType gUtcTime)
    {
      return this.SetIpPars(iOutTsIdx, Ip0, Ip1, Ip2, Ip3, Port, TimeToLive, NumTpPerIp, Protocol, DiffServ, FecMode, FecNumRows, FecNumCols, Flags, gUtcTime, null);
    }
    /// <summary>
    /// The value is the fourteen settings in parameter order: the four address bytes Ip0 to Ip3,
    /// then port, time to live, packets per IP frame, protocol, DiffServ, FEC mode, rows, columns
    /// and flags. Enums are written as integers, and commas separate the fields inside braces.
    /// </summary>
    public int SetIpPars(int iOutTsIdx, byte Ip0, byte Ip1, byte Ip2, byte Ip3, uint Port, int TimeToLive, int NumTpPerIp, IpProtocol Protocol, int DiffServ, IpFecMode FecMode, int FecNumRows, int FecNumCols, int Flags, ValueType gUtcTime, CTrid gTrid)
    {
      if (this.m_pItf != null) {
        string value;
        if (*(int*)this.m_pItf != 0) {
          // These are plain copies. The byte locals are named in the reverse order of the
          // parameters, but the Concat below still writes Ip0 first and Ip3 fourth.
          int flags = Flags;
          int fecNumCols = FecNumCols;
          int fecNumRows = FecNumRows;
          int fecMode = (int)FecMode;
          int diffServ = DiffServ;
          int protocol = (int)Protocol;
          int numTpPerIp = NumTpPerIp;
          int timeToLive = TimeToLive;
          uint port = Port;
          byte ip = Ip3;
          byte ip2 = Ip2;
          byte ip3 = Ip1;
          byte ip4 = Ip0;
          value = string.Concat("{" + ip4, ",", ip3, ",", ip2, ",", ip, ",", port, ",", timeToLive, ",", numTpPerIp, ",", protocol, ",", diffServ, ",", fecMode, ",", fecNumRows, ",", fecNumCols, ",", flags, "}");
          GC.KeepAlive(this);
          return this.SetTsoParam(iOutTsIdx, "IpPars", value, gUtcTime, gTrid);
        }
      }
      throw new WrapperException("IControlTsOut00 not available");
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both branches call ReleaseInterface, so native cleanup is the same whether Dispose or a
      // finalizer path runs it.
      if (disposing) {
        this.ReleaseInterface();
        return;
      }
      this.ReleaseInterface();
    }
    public void Dispose()
    {
      this.Dispose(true);
      // Resources are already released here, so the finalizer is suppressed to keep it from
      // calling Dispose(false) later.
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
