/*
 * Rebuilds one output transport stream from the inputs whenever the configuration, the input
 * stream info or the GUI's service selections change. DoSomethingWork does all of this under
 * m_Lock. On a config change it reloads the composition, adaptation, ISDB-T layer and reserved-PID
 * settings. It then builds a fresh CTs, composes services from the inputs, applies the GUI
 * selections, adapts the stream, maps ISDB-T layers and allocates service IDs, component tags and
 * PIDs, and swaps the result into both output collections. AddSvcSel and RemoveSvcSel keep the
 * selection arrays that ApplySvcSelsFromGui reads, and they set m_ChangedSvcSelsFromGui so the
 * next worker pass recomposes even without a config change.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using RemuxConfigDataTypes;

namespace MuxXpert
{
  public partial class CTsComposer
  {
    /// <summary>
    /// Only the lock and the stop flag are set here; every other field is set by Init, and until
    /// Init clears m_bStop both work methods return at once.
    /// </summary>
    public CTsComposer()
    {
      m_Lock = new object();
      m_bStop = true;
    }

    // Adds the selection of a service to the selections (once)
    void AddSvcSel(ref SvcSelType[] svcSels, CSvc gSvc)
    {
      // Takes the same lock as the worker pass, so a selection cannot change while a composition
      // is using the arrays.
      lock (m_Lock)
      {
        SvcSelType sel = new LogSvcSelType(gSvc.LogTsId, gSvc.SvcId);
        // Array.IndexOf compares with Equals, so an equal selection already present leaves the
        // array and the change flag untouched.
        if (svcSels != null && Array.IndexOf(svcSels, sel) >= 0)
          return;
        // The array is replaced, not grown in place, and the ref parameter hands the new array
        // back to the caller's field. A null array becomes one element, and two selections become
        // three with the new one last.
        SvcSelType[] newSels = new SvcSelType[(svcSels != null) ? svcSels.Length + 1 : 1];
        if (svcSels != null)
          svcSels.CopyTo(newSels, 0);
        newSels[newSels.Length - 1] = sel;
        svcSels = newSels;
        m_ChangedSvcSelsFromGui = true;
      }
    }

    // Removes the selection of a service from the selections
    void RemoveSvcSel(ref SvcSelType[] svcSels, CSvc gSvc)
    {
      lock (m_Lock)
      {
        // A null array has nothing to remove, so the change flag is not set.
        if (svcSels == null)
          return;
        SvcSelType sel = new LogSvcSelType(gSvc.LogTsId, gSvc.SvcId);
        int idx = Array.IndexOf(svcSels, sel);
        if (idx < 0)
          return;
        // Copies everything except index idx. With length 4 and idx 1 the new length is 3: element
        // 0 is copied, then elements 2..3 go to 1..2, a count of 3 - 1 = 2.
        SvcSelType[] newSels = new SvcSelType[svcSels.Length - 1];
        Array.Copy(svcSels, 0, newSels, 0, idx);
        Array.Copy(svcSels, idx + 1, newSels, idx, newSels.Length - idx);
        svcSels = newSels;
        m_ChangedSvcSelsFromGui = true;
      }
    }

    // Composes the output TS anew from the inputs when the configuration, the inputs or the GUI's
    // service selections changed: composition, GUI selections, adaptation, ISDB-T layers, allocation
    public void DoSomethingWork(ref RemuxChangeType RemuxChange)
    {
      // Set before Init and after Cleanup or Dispose.
      if (m_bStop)
        return;
      // TS info changes and GUI selection changes force a rebuild but reuse the cached settings;
      // only ConfigChanged reloads them.
      if ((RemuxChange & (RemuxChangeType.ConfigChanged | RemuxChangeType.TsInfoChange)) == 0 && !m_ChangedSvcSelsFromGui)
        return;

      try
      {
        lock (m_Lock)
        {
          // The logical TS ID for this composer's output index keys every config lookup below.
          LogTsIdType logTsId = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_TsOutIdx);
          if ((RemuxChange & RemuxChangeType.ConfigChanged) != 0)
          {
            m_gTsComposition = m_gConfigData.GetTsComposition(logTsId);
            m_gTsAdaptation = m_gConfigData.GetTsAdaptation(logTsId);
            TsOutParsType tsOutPars = m_gConfigData.GetTsOutPars(logTsId);
            // Layer mappings and the default layer are only replaced when the output parameters
            // are ISDB-T. Otherwise the previous values stay, and IsdbtPidLayerMapping skips any
            // that are still null.
            if (tsOutPars is IsdbtOutParsType)
            {
              m_IsdbtPidLayerAMappings = ((IsdbtOutParsType)tsOutPars).LayerA;
              m_IsdbtPidLayerBMappings = ((IsdbtOutParsType)tsOutPars).LayerB;
              m_IsdbtPidLayerCMappings = ((IsdbtOutParsType)tsOutPars).LayerC;
              m_gAllocator.SetDefaultIsdbtLayer(((IsdbtOutParsType)tsOutPars).DefaultLayer);
            }
            m_gAllocator.SetReservedPids(m_gConfigData.GetReservedPids(logTsId));
          }

          // The DVB attributes start Undefined and are filled by reference from the config data.
          NwIdType nwId = NwIdType.Undefined, onwId = NwIdType.Undefined;
          TsIdType tsId = TsIdType.Undefined;
          m_gConfigData.GetDvbAttrByLogTsId(logTsId, ref nwId, ref onwId, ref tsId);
          // Each pass starts from an empty stream, so nothing from the previous output carries
          // over except through the cached settings and the allocator.
          CTs gTsCompose = new CTs(onwId, tsId, logTsId);
          gTsCompose.NwId = nwId;

          // The order matters. Composition is done first, then GUI additions and removals, then
          // adaptation, then layer mapping, so that allocation assigns IDs, tags and PIDs to the
          // final service set.
          m_gTsComposer.TsComposition(gTsCompose, m_gTssIn, m_gTsComposition);
          // ApplySvcSelsFromGui locks m_Lock again; Monitor locks are reentrant on the same
          // thread, so this does not block.
          ApplySvcSelsFromGui(m_gTssIn, gTsCompose, m_AddedSvcSelsFromGui, m_RemovedSvcSelsFromGui);
          m_gTsAdapter.TsAdaptation(gTsCompose, m_gTsAdaptation);

          IsdbtPidLayerMapping(gTsCompose, m_IsdbtPidLayerAMappings, IsdbtLayer.A);
          IsdbtPidLayerMapping(gTsCompose, m_IsdbtPidLayerBMappings, IsdbtLayer.B);
          IsdbtPidLayerMapping(gTsCompose, m_IsdbtPidLayerCMappings, IsdbtLayer.C);

          m_gAllocator.SvcIdAllocation(gTsCompose);
          m_gAllocator.ComponentTagAllocation(gTsCompose);
          // The keep-original-PID flag is read per logical TS on every pass, not cached.
          m_gAllocator.PidAllocation(gTsCompose, m_gConfigData.GetKeepOrigPid(logTsId));
          gTsCompose.Allocator = m_gAllocator;

          // On the first pass m_gTsOut is null and there is nothing to remove.
          if (m_gTsOut != null)
          {
            m_gTssOut.RemoveTs(m_gTsOut);
            m_gTssActualsOut.RemoveTs(m_gTsOut);
          }
          m_gTssOut.AddTs(gTsCompose);
          m_gTssActualsOut.AddTs(gTsCompose);
          m_gTsOut = gTsCompose;
          // DoSomethingUI sees this flag and pushes the new stream to the service list.
          m_bUpdateSvcList = true;
        }
        // Set only after a complete, successful rebuild, so a failed pass reports no change.
        RemuxChange |= RemuxChangeType.CompositionChanged | RemuxChangeType.AllocationChange;
      }
      catch (Exception e)
      {
        // Failures are logged and rethrown as RemuxException carrying only the message; m_gTsOut
        // keeps the last good stream.
        m_gLogging.EventLog("TS-Composer Worker failure\n\t" + e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "TS-Composer Worker failure\n"
            + e.Message.ToString() + "\n" + e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }
    }

    // Maps the services, EMMs and elementary streams of an ISDB-T layer onto that layer
    void IsdbtPidLayerMapping(CTs gTsCompose, ValueType gLayerPars, IsdbtLayer layer)
    {
      // The settings arrive boxed; null or any other type means there is nothing to map for this
      // layer.
      if (!(gLayerPars is IsdbtLayerParsType))
        return;
      IsdbtLayerParsType layerPars = (IsdbtLayerParsType)gLayerPars;
      // Services, EMM streams and elementary streams are mapped in that order onto the same layer.
      m_gPidLayerMapper.SvcWidePidLayerMappings(gTsCompose, layerPars.SvcsComps, layer);
      m_gPidLayerMapper.EmmsPidLayerMappings(gTsCompose, layerPars.EmmStreams, layer);
      m_gPidLayerMapper.ElemsPidLayerMappings(gTsCompose, layerPars.ElemStreams, layer);
    }
  }
}
