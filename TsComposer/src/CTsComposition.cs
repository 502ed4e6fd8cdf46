/*
 * Builds a composed TS from a collection of input TSs, as a TsCompositionType describes.
 * TsComposition runs the TS wide step first and then each service wide step in array order. A
 * service wide step looks for its service in the composed TS before the inputs, so it refines a
 * service the TS wide step added. Everything taken from the inputs passes through a DeepCopy call
 * before it is added.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Logger;


namespace TsComposer
{
    public partial class CTsComposition
    {
        private CLogging m_gLogging;

        public CTsComposition(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            // KeepAlive keeps this instance reachable until the call returns, so it cannot be
            // collected while the method runs.
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // Generic entry function call for TS composition: adds to gTsCompose copies of
        // the services, EMMs and elementary streams of gTssIn that the composition takes.
        // -----------------------------------------------------------------------------
        public void TsComposition(CTs gTsCompose, CTsCollection gTssIn, ValueType gTsComposition)
        {
            // A null composition leaves gTsCompose unchanged; otherwise the boxed value must be a
            // TsCompositionType, or the cast throws InvalidCastException.
            if (gTsComposition == null)
                return;
            // The TS wide step goes first because SvcWideComposition searches gTsCompose.TsSvcs
            // for the services this step adds.
            TsWideComposition(gTsCompose, gTssIn, ((TsCompositionType)gTsComposition).m_gTsWideComposition);
            SvcWideCompositions(gTsCompose, gTssIn, ((TsCompositionType)gTsComposition).m_gSvcWideCompositions);
        }

        // -----------------------------------------------------------------------------
        // TS wide composition
        // -----------------------------------------------------------------------------
        public void TsWideComposition(CTs gTsCompose, CTsCollection gTssIn, TsWideCompositionType gTsWideComposition)
        {
            // Services of whole input TSs, then the services selected one by one
            CTsCollection gTss = gTssIn.GetTss(new TsSubsetSelType(SelectionMethod.Positive, gTsWideComposition.m_gTsSels));
            // These services come only from the selected input TSs, whereas the next line picks
            // services one by one from the whole input collection.
            gTsCompose.TsSvcs.AddSvcs(gTss.GetSvcs(gTsWideComposition.m_TsSvcsSubsetSel).DeepCopySvcs());
            gTsCompose.TsSvcs.AddSvcs(gTssIn.GetSvcs(new SvcSubsetSelType(SelectionMethod.Positive,
                                                                          gTsWideComposition.m_gSvcSels)).DeepCopySvcs());

            // Components and ECMs kept in these services
            gTsCompose.FilterComps(gTsWideComposition.m_CompSubsetSel);
            // Both filters run after both service additions, so they act on the services added
            // above.
            gTsCompose.FilterEcms(gTsWideComposition.m_EcmSubsetSel);

            // EMMs of the input TSs
            if (gTsWideComposition.m_gEmmStreams != null)
            {
                // Each EMM entry names one input TS; an entry whose TS is not found gives null and
                // is skipped.
                for (int i = 0; i < gTsWideComposition.m_gEmmStreams.Length; i++)
                {
                    CTs gTs = gTssIn.GetTs(gTsWideComposition.m_gEmmStreams[i].TsSel);
                    if (gTs != null)
                        gTsCompose.TsEmms.AddCaComps(gTs.TsEmms.GetCaComps(gTsWideComposition.m_gEmmStreams[i].EmmSubset).DeepCopyCaComps());
                }
            }

            // Unreferenced elementary streams
            gTsCompose.TsUnrefElems.AddElems(gTssIn.GetElems(new ElemSubsetSelType(SelectionMethod.Positive,
                                                                                 gTsWideComposition.m_gElemStreams)).DeepCopyElems());
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // Service wide compositions
        // -----------------------------------------------------------------------------
        public void SvcWideCompositions(CTs gTsCompose, CTsCollection gTssIn, ValueType[] gSvcWideCompositions)
        {
            if (gSvcWideCompositions != null)
            {
                for (int i = 0; i < gSvcWideCompositions.Length; i++)
                    SvcWideComposition(gTsCompose, gTssIn, gSvcWideCompositions[i]);
            }
        }

        /// <summary>
        /// Takes a boxed SvcFromTsCompositionType or SvcFromScratchType; any other value leaves
        /// gSvc null, so nothing is added.
        /// </summary>
        public void SvcWideComposition(CTs gTsCompose, CTsCollection gTssIn, ValueType gSvcWideComposition)
        {
            CSvc gSvc = null;
            SvcCompSelType[] gSvcComps = null;
            if (gSvcWideComposition is SvcFromTsCompositionType)
            {
                // The selected service as the TS composition holds it, else as the input has it
                SvcFromTsCompositionType gFromTs = (SvcFromTsCompositionType)gSvcWideComposition;
                // Looking in the composed TS first means a service the TS wide step added is
                // filtered in place rather than copied again.
                gSvc = gTsCompose.TsSvcs.GetSvc(gFromTs.m_gSvcSel);
                if (gSvc == null)
                {
                    gSvc = gTssIn.GetSvc(gFromTs.m_gSvcSel);
                    // A service found in neither place ends the step, so the components listed in
                    // m_gSvcComps are not added either.
                    if (gSvc == null)
                        return;
                    gSvc = (CSvc)gSvc.DeepCopy();
                    gTsCompose.TsSvcs.AddSvc(gSvc);
                }
                // These filters run before the loop below, so they do not act on the components
                // added from other services.
                gSvc.SvcComps.FilterComps(gFromTs.m_CompSubsetSel);
                gSvc.SvcEcms.FilterCaComps(gFromTs.m_EcmSubsetSel);
                gSvc.FilterCompsEcms(gFromTs.m_EcmSubsetSel);
                gSvcComps = gFromTs.m_gSvcComps;
            }
            else if (gSvcWideComposition is SvcFromScratchType)
            {
                // A new service of the composed TS
                SvcFromScratchType gFromScratch = (SvcFromScratchType)gSvcWideComposition;
                // The new service takes the network, TS and logical TS ids of the composed TS;
                // only the service id comes from the selection.
                gSvc = new CSvc(gTsCompose.OnwId, gTsCompose.TsId, gTsCompose.LogTsId, gFromScratch.m_gSvcSel.SvcId);
                gTsCompose.TsSvcs.AddSvc(gSvc);
                gSvcComps = gFromScratch.m_gSvcComps;
            }

            // Components taken from (other) input services
            if (gSvc != null && gSvcComps != null)
            {
                // Each entry pairs an input service selection with a component selection; an entry
                // whose service is not found is skipped.
                for (int i = 0; i < gSvcComps.Length; i++)
                {
                    CSvc gInSvc = gTssIn.GetSvc(gSvcComps[i].SvcSel);
                    if (gInSvc != null)
                        gSvc.SvcComps.AddComps(gInSvc.SvcComps.GetCompGroup(gSvcComps[i].CompSel).DeepCopyComps());
                }
            }
            GC.KeepAlive(this);
        }
    }
}
