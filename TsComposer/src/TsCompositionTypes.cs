using System;
using GarleRio.Mux.CommonTypes;

namespace TsComposer
{
    /// <summary>Services of one input TS taken into the output TS</summary>
    public struct TsSvcsSubsetType
    {
        /// <summary>Constructor for 'TsSvcsSubset'</summary>
        /// <param name="gTsSel">Specifies the input TS</param>
        /// <param name="gSvcSubsetSel">Specifies the services of that TS to pass or drop</param>
        public TsSvcsSubsetType(TsSelType gTsSel, SvcSubsetSelType gSvcSubsetSel)
        {
            m_gTsSel = gTsSel;
            m_gSvcSubsetSel = gSvcSubsetSel;
        }

        public TsSelType m_gTsSel;

        public SvcSubsetSelType m_gSvcSubsetSel;
    }

    /// <summary>Stream-wide part of the composition of an output TS</summary>
    public struct TsWideCompositionType
    {
        /// <summary>Constructor for 'TsWideComposition'</summary>
        public TsWideCompositionType(TsSvcsSubsetType[] gTsSvcsSubsets, SvcSelType[] gDirectSelectedSvcs,
                CompSubsetSelType gTsSvcComponents, TsEmmSubsetType[] gEmmStreams, PidSelType[] gElemStreams)
        {
            m_gTsSvcsSubsets = gTsSvcsSubsets;
            m_gDirectSelectedSvcs = gDirectSelectedSvcs;
            m_gTsSvcComponents = gTsSvcComponents;
            m_gEmmStreams = gEmmStreams;
            m_gElemStreams = gElemStreams;
        }

        public TsSvcsSubsetType[] m_gTsSvcsSubsets;

        public SvcSelType[] m_gDirectSelectedSvcs;

        public CompSubsetSelType m_gTsSvcComponents;

        public TsEmmSubsetType[] m_gEmmStreams;

        public PidSelType[] m_gElemStreams;
    }

    /// <summary>Composition of one service of an output TS: taken from the TS composition or made from scratch</summary>
    public struct SvcWideCompositionType
    {
        /// <summary>Constructor for 'SvcWideComposition'</summary>
        public SvcWideCompositionType(bool bFromScratch, SvcSelType gSvcSel, CompSubsetSelType gSvcComponents,
                SvcCompSelType[] gSvcComps, PidSelType[] gElemStreams)
        {
            m_bFromScratch = bFromScratch;
            m_gSvcSel = gSvcSel;
            m_gSvcComponents = gSvcComponents;
            m_gSvcComps = gSvcComps;
            m_gElemStreams = gElemStreams;
        }

        public bool m_bFromScratch;

        public SvcSelType m_gSvcSel;

        public CompSubsetSelType m_gSvcComponents;

        public SvcCompSelType[] m_gSvcComps;

        public PidSelType[] m_gElemStreams;
    }

    /// <summary>Defines the composition of an output TS</summary>
    public struct TsCompositionType
    {
        /// <summary>Constructor for 'TsCompositionType'</summary>
        public TsCompositionType(TsWideCompositionType gTsWideComposition, ValueType[] gSvcWideCompositions)
        {
            m_gTsWideComposition = gTsWideComposition;
            m_gSvcWideCompositions = gSvcWideCompositions;
        }

        public TsWideCompositionType m_gTsWideComposition;

        public ValueType[] m_gSvcWideCompositions;
    }
}
