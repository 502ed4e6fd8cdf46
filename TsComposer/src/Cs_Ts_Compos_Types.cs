using System;
using GarleRio.Mux.CommonTypes;

namespace TsComposer
{
    /// <summary>Defines the TS wide composition: the services, components, EMMs and
    /// unreferenced elementary streams that are taken from the input TSs</summary>
    public struct TsWideCompositionType
    {
        /// <summary>Constructor for 'TsWideCompositionType'</summary>
        /// <param name="gTsSels">Input TSs whose services are taken</param>
        /// <param name="TsSvcsSubsetSel">Services taken from those input TSs</param>
        /// <param name="gSvcSels">Services taken one by one from the input TSs</param>
        /// <param name="CompSubsetSel">Components kept in the services</param>
        /// <param name="EcmSubsetSel">ECMs kept in the services</param>
        /// <param name="gEmmStreams">EMMs taken from the input TSs</param>
        /// <param name="gElemStreams">Unreferenced elementary streams taken from the input TSs</param>
        public TsWideCompositionType(TsSelType[] gTsSels, SvcSubsetSelType TsSvcsSubsetSel, SvcSelType[] gSvcSels,
                CompSubsetSelType CompSubsetSel, CaCompSubsetSelType EcmSubsetSel,
                TsEmmSubsetType[] gEmmStreams, PidSelType[] gElemStreams)
        {
            m_gTsSels = gTsSels;
            m_TsSvcsSubsetSel = TsSvcsSubsetSel;
            m_gSvcSels = gSvcSels;
            m_CompSubsetSel = CompSubsetSel;
            m_EcmSubsetSel = EcmSubsetSel;
            m_gEmmStreams = gEmmStreams;
            m_gElemStreams = gElemStreams;
        }

        public TsSelType[] m_gTsSels;

        public SvcSubsetSelType m_TsSvcsSubsetSel;

        public SvcSelType[] m_gSvcSels;

        public CompSubsetSelType m_CompSubsetSel;

        public CaCompSubsetSelType m_EcmSubsetSel;

        public TsEmmSubsetType[] m_gEmmStreams;

        public PidSelType[] m_gElemStreams;
    }

    /// <summary>Specifies a service of the TS composition: the selected input service,
    /// filtered, with components of other services added</summary>
    public struct SvcFromTsCompositionType
    {
        /// <summary>Constructor for 'SvcFromTsCompositionType'</summary>
        /// <param name="gSvcSel">Specifies the selected service</param>
        /// <param name="CompSubsetSel">Components kept in the service</param>
        /// <param name="EcmSubsetSel">ECMs kept in the service</param>
        /// <param name="gSvcComps">Components of (other) services added to the service</param>
        public SvcFromTsCompositionType(SvcSelType gSvcSel, CompSubsetSelType CompSubsetSel,
                CaCompSubsetSelType EcmSubsetSel, SvcCompSelType[] gSvcComps)
        {
            m_gSvcSel = gSvcSel;
            m_CompSubsetSel = CompSubsetSel;
            m_EcmSubsetSel = EcmSubsetSel;
            m_gSvcComps = gSvcComps;
        }

        public SvcSelType m_gSvcSel;

        public CompSubsetSelType m_CompSubsetSel;

        public CaCompSubsetSelType m_EcmSubsetSel;

        public SvcCompSelType[] m_gSvcComps;
    }

    /// <summary>Specifies a new service, built from components of input services</summary>
    public struct SvcFromScratchType
    {
        /// <summary>Constructor for 'SvcFromScratchType'</summary>
        /// <param name="gSvcSel">Specifies the new service (its service id)</param>
        /// <param name="gSvcComps">Components of input services that make up the service</param>
        public SvcFromScratchType(SvcSelType gSvcSel, SvcCompSelType[] gSvcComps)
        {
            m_gSvcSel = gSvcSel;
            m_gSvcComps = gSvcComps;
        }

        public SvcSelType m_gSvcSel;

        public SvcCompSelType[] m_gSvcComps;
    }

    /// <summary>Defines the composition of a TS</summary>
    public struct TsCompositionType
    {
        /// <summary>Constructor for 'TsCompositionType'</summary>
        /// <param name="gTsWideComposition">The TS wide composition</param>
        /// <param name="gSvcWideCompositions">SvcFromTsCompositionType and SvcFromScratchType items</param>
        public TsCompositionType(TsWideCompositionType gTsWideComposition, ValueType[] gSvcWideCompositions)
        {
            m_gTsWideComposition = gTsWideComposition;
            m_gSvcWideCompositions = gSvcWideCompositions;
        }

        public TsWideCompositionType m_gTsWideComposition;

        public ValueType[] m_gSvcWideCompositions;
    }
}
