using System;
using System.Xml.Schema;

using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace GarleRio.Mux.MuxConfigItf.Out
{
    /// <summary>
    /// Layer mapping. Part of <c>IsdbtMapping</c>
    /// </summary>
    public class IsdbtLayerMapping : MarshalByRefObject
    {
        #region Private data members

        private TsSelCollection m_TsInsToIncludeInLayer;
        private SvcFilter m_TsInsSvcFilter;
        private CompFilter m_TsInsCompFilter;
        private CaCompFilter m_TsInsEcmFilter;
        private SvcAndCompsSelCollection m_SvcsAndCompsToIncludeInLayer;
        private EmmSelCollection m_EmmsToIncludeInLayer;
        private PidSelCollection m_UnrefPidsToIncludeInLayer;
        private Mux.MuxConfigItf.Common.PidCollection m_TablePids;
              
        #endregion

        #region Public properties

        /// <summary>
        /// Gets a collection of transport streams to be included in this ISDB-T layer.
        /// </summary>
        /// <value>Getting <c>TsSelCollection</c> instances</value>
        public TsSelCollection TsInsToIncludeInLayer
        {
            get { return m_TsInsToIncludeInLayer; }
            private set { m_TsInsToIncludeInLayer = value ; }
        }

        /// <summary>
        /// Gets a filter of the synchronized services that are inserted in this map.
        /// Only elementary streams of the specified services are candidates for inclusion
        /// in this ISDB-T layer.
        /// </summary>
        /// <value>Getting <c>SvcFilter</c> instances</value>
        public SvcFilter TsInsSvcFilter
        {
            get { return m_TsInsSvcFilter; }
            private set { m_TsInsSvcFilter = value; }
        }

        /// <summary>
        /// Gets a filter of the component types that are to be inserted in this ISDB-T layer.
        /// Only elementary streams of the selected component types are candidates for
        /// inclusion in this ISDB-T layer.
        /// </summary>
        /// <value>Getting <c>CompFilter</c> instances</value>
        public CompFilter TsInsCompFilter
        {
            get { return m_TsInsCompFilter; }
            private set { m_TsInsCompFilter = value; }
        }

        /// <summary>
        /// Gets a filter of the ECMs (Entitlment Management Messages) that are
        /// inserted in this map.
        /// Only elementary streams of the ECM components compliant with the filter
        /// are candidates for inclusion in ISDB-T layer.
        /// </summary>
        /// <value>Getting <c>EcmFilter</c> instances</value>
        public CaCompFilter TsInsEcmFilter
        {
            get { return m_TsInsEcmFilter; }
            private set { m_TsInsEcmFilter = value; }
        }

        /// <summary>
        /// Gets a collection of services and service-components that are
        /// included in this ISDB-T layer. When a service is included in
        /// this collection, all its components (elementary streams) are
        /// included in this ISDB-T layer.
        /// </summary>
        /// <value>Getting <c>SvcAndCompsSelCollection</c> instances</value>
        public SvcAndCompsSelCollection SvcsAndCompsToIncludeInLayer
        {
            get { return m_SvcsAndCompsToIncludeInLayer; }
            private set { m_SvcsAndCompsToIncludeInLayer = value; }
        }

        /// <summary>
        /// Gets a collection of EMMs (Enitlement Management Messages) that are included
        /// in this ISDB-T layer.
        /// </summary>
        /// <value>Getting <c>EmmSelCollection</c> instances</value>
        public EmmSelCollection EmmsToIncludeInLayer
        {
            get { return m_EmmsToIncludeInLayer; }
            private set { m_EmmsToIncludeInLayer = value; }
        }

        /// <summary>
        /// Gets a collection of unreferenced elementary streams that are to be included in this
        /// ISDB-T layer.
        /// </summary>
        /// <value>Getting <c>PidSelCollection</c> instances</value>
        public PidSelCollection UnrefPidsToIncludeInLayer
        {
            get { return m_UnrefPidsToIncludeInLayer; }
            private set { m_UnrefPidsToIncludeInLayer = value; }
        }

        /// <summary>
        /// Gets a collection of tables to be dynamically included into this ISDB-T layer. This means
        /// that atleast one of the tables to be included in this layer is already present in one
        /// of the transport streams. In this case the PIDs shall be identified from the already
        /// present tables.
        /// </summary>
        /// <value>Getting <c>PidCollection</c> instances</value>
        public GarleRio.Mux.MuxConfigItf.Common.PidCollection TablePids
        {
            get { return m_TablePids; }
            private set { m_TablePids = value; }
        }

        #endregion

        /// <summary>
        /// Construct an empty IsdbLayer object
        /// </summary>
        internal IsdbtLayerMapping()
        {
            TsInsToIncludeInLayer = new TsSelCollection();
            TsInsSvcFilter = new SvcFilter();
            TsInsCompFilter = new CompFilter();
            TsInsEcmFilter = new CaCompFilter();
            SvcsAndCompsToIncludeInLayer = new SvcAndCompsSelCollection();
            EmmsToIncludeInLayer = new EmmSelCollection();
            UnrefPidsToIncludeInLayer = new PidSelCollection();
            TablePids = new Mux.MuxConfigItf.Common.PidCollection();
        }
    }

    /// <summary>
    /// Object to setup ISDB-T output mapping for the multiplexer.
    /// </summary>
    /// <remarks>
    /// The <c>IsdbtMapping</c> object consists of three ISDB-T layers.
    /// Service filters, component/ECM filters, references to elementary streams can be used to
    /// specify which components to map in a specific layer.
    /// If no (layer specific) settings are made, the content will be mapped to a default layer.
    /// Mapping of components is done in the following fashion. First the outmap is checked for
    /// any dynamically referenced elementary streams that are not found in sub-transport streams. This
    /// includes the dynamically referenced tables, for wich the PIDs should be found by trying to 
    /// find them in the sub-transport streams. If this is the case, these PIDs shall not be used for
    /// other mapping purposes. If this situation does not apply, or not all tables have been found 
    /// in the sub-transport streams, the first tables will be mapped into the import map, the latter
    /// can not be mapped. It will cause an error to arise.<br/>
    /// The next pass of the mapping process is to map those elementary streams that are explicitly
    /// referenced in the outmap, because other output maps shall not find them.
    /// When an elementary stream must be transmitted, but does not belong to
    /// any of the TransportStreams in the TsTable, only default characteristics are used to
    /// reference the stream.<br/>
    /// Next pass is to map Table PIDs from either sub-transport streams or the import map.
    /// Subsequently Services, components, ECMs and other referenced elementary streams
    /// are mapped from the sub-transport streams and at last any not yet mapped streams is mapped
    /// from te import map. Lastly the mapping process assigns the CA_system_id equidistributed
    /// over the number of available CA_system. Null packets are mapped to the first layer.
    /// Output map checks are done, to verify there are no errors in the setup.<br/>
    /// The multiplexer observes every packet in (user-defined) transport streams it is connected to.
    /// It finds multiple tables and elementary streams from several transport streams.
    /// For the explicitly referenced (PIDS, SDT, PAT, NIT, ETC.) items it observes, it assures copy of
    /// packets from these items into the multiplex
    /// Note that no changes in PAT, PMT, SDT, NIT are made with respect to the setup of
    /// the outputmap.
    /// </remarks>
    public class IsdbtMapping : MarshalByRefObject
    {
        #region Private data members

        private IsdbtLayerMapping m_LayerA;
        private IsdbtLayerMapping m_LayerB;
        private IsdbtLayerMapping m_LayerC;
              
        #endregion

        #region Public properties

        /// <summary>
        /// Gets layer A object.
        /// </summary>
        /// <value>Getting <c>IsdbtLayerMapping</c> instances</value>
        public IsdbtLayerMapping LayerA
        {
            get { return m_LayerA; }
            private set { m_LayerA = value; }
        }

        /// <summary>
        /// Gets layer B object.
        /// </summary>
        /// <value>Getting <c>IsdbtLayerMapping</c> instances</value>
        public IsdbtLayerMapping LayerB
        {
            get { return m_LayerB; }
            private set { m_LayerB = value; }
        }

        /// <summary>
        /// Gets layer C object
        /// </summary>
        /// <value>Getting <c>IsdbtLayerMapping</c> instances</value>
        public IsdbtLayerMapping LayerC
        {
            get { return m_LayerC; }
            private set { m_LayerC = value; }
        }

        #endregion

        /// <summary>
        /// Construct an empty IsdbMapping object
        /// </summary>
        internal IsdbtMapping()
        {
            LayerA = new IsdbtLayerMapping();
            LayerB = new IsdbtLayerMapping();
            LayerC = new IsdbtLayerMapping();
        }
    }

    /// <summary cref="NamespaceDoc">
    /// This namespace contains output parameter objects. These objects are
    /// used while querring or setting output parameter of IOutput objects.
    /// Examples of IOutput objects are DTA-110 and DTA-2140. In addition it contains
    /// related objects, e.g. enumerarion types, defining the output parameters.
    /// <example>Channel frequency of output E</example>
    /// <example>Symbol rate of output A</example>
    /// This namespace also contains meta-objects for the output map item settings. These objects can be
    /// used to record a specific composition of a TS of the path and apply this composition to
    /// TS' of the path.
    /// </summary>
    class NamespaceDoc
    {
    }

    /// <summary>
    /// Attribute owners for the current TS
    /// </summary>
    public class TsAttributes : MarshalByRefObject
    {
        #region Private data members

        private LogTsIdType m_LogTsId;
        private NwIdType m_NwId;
        private NwIdType m_OnwId;
        private TsIdType m_TsId;
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the logical TS id.
        /// </summary>
        /// <value>Getting <c>LogTsIdType</c> instances</value>
        public LogTsIdType LogTsId
        {
            get { return m_LogTsId; }
            private set { m_LogTsId = value; }
        }

        /// <summary>
        /// Gets or sets the Network id.
        /// </summary>
        /// <value>Getting <c>NwIdType</c> instances</value>
        /// <remarks>Setting a value of -1 will cause the NIT and SDT actual tables to be
        /// generated with the original network-id from the PSI/SI tables read from the
        /// TS (given that there are apropriate settings).</remarks>
        public NwIdType NwId
        {
            get { return m_NwId; }
            set { m_NwId = value; }
        }

        /// <summary>
        /// Gets or sets the original Network id.
        /// </summary>
        /// <value>Getting <c>NwIdType</c> instances</value>
        /// <remarks>Setting a value of -1 will cause the NIT and SDT actual tables to be
        /// generated with the original original network-id from the PSI/SI tables read from the
        /// TS (given that there are apropriate settings).</remarks>
        public NwIdType OnwId
        {
            get { return m_OnwId; }
            set { m_OnwId = value; }
        }

        /// <summary>
        /// Gets or sets the Transport stream id.
        /// </summary>
        /// <value>Getting <c>TsIdType</c> instances</value>
        /// <remarks>Setting a value of -1 will cause the NIT and SDT actual tables to be
        /// generated with the original stream-id from the PSI/SI tables read from the
        /// TS (given that there are apropriate settings).</remarks>
        public TsIdType TsId
        {
            get { return m_TsId; }
            set { m_TsId = value; }
        }

        #endregion

        internal TsAttributes(LogTsIdType logTsId)
        {
            LogTsId = logTsId;
            NwId = new NwIdType(-1);
            OnwId = new NwIdType(-1);
            TsId = new TsIdType(-1);
        }
    }

    /// <summary>
    /// The output parameters of a DTMB output.
    /// </summary>
    [Serializable]
    public struct AdtbtOutParsType : TsOutParsType
    {
        #region Private data members

        private DtmbModPars m_Bandwidth;
        private DtmbModPars m_Constellation;
        private DtmbModPars m_GuardInterval;
        private DtmbModPars m_CodeRate;
        private DtmbModPars m_InterleaverMode;
        private DtmbModPars m_FrameNumbering;
        private DtmbModPars m_Pilots;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;
              
        #endregion

        #region Public properties

        public DtmbModPars Bandwidth
        {
            get { return m_Bandwidth; }
        }

        public DtmbModPars Constellation
        {
            get { return m_Constellation; }
        }

        public DtmbModPars GuardInterval
        {
            get { return m_GuardInterval; }
        }

        public DtmbModPars CodeRate
        {
            get { return m_CodeRate; }
        }

        public DtmbModPars InterleaverMode
        {
            get { return m_InterleaverMode; }
        }

        public DtmbModPars FrameNumbering
        {
            get { return m_FrameNumbering; }
        }

        public DtmbModPars Pilots
        {
            get { return m_Pilots; }
        }

        /// <summary>
        /// Gets or sets the rf carrier frequency
        /// </summary>
        /// <value>Setting <c>RfFrequencyType</c> instances.</value>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// Gets or sets the rf level
        /// </summary>
        /// <value>Setting <c>RfLevelType</c> instances.</value>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        #endregion

        public AdtbtOutParsType(DtmbModPars bandwidth,
                                DtmbModPars constellation,
                                DtmbModPars guardInterval,
                                DtmbModPars codeRate,
                                DtmbModPars interleaverMode,
                                DtmbModPars frameNumbering,
                                DtmbModPars pilots,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_CodeRate = codeRate;
            m_InterleaverMode = interleaverMode;
            m_FrameNumbering = frameNumbering;
            m_Pilots = pilots;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }
    }
                
    /// <summary>
    /// Defines the output parameters of an ASI output.
    /// </summary>
    [Serializable]
    public struct AsiOutParsType : TsOutParsType
    {
        #region Private data members

        private BitrateType m_Bitrate;
        private TxMode m_TxMode;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the bitrate.
        /// </summary>
        /// <value>Setting <c>BitrateType</c> instances.</value>
        public BitrateType Bitrate
        {
            get { return m_Bitrate; }
            set { m_Bitrate = value; }
        }

        public TxMode TransmitMode
        {
            get { return m_TxMode; }
        }

        #endregion

        public AsiOutParsType(BitrateType bitrate, TxMode transmitMode)
        {
            m_Bitrate = bitrate;
            m_TxMode = transmitMode;
        }
    }

     /// <summary>
    /// Defineds the output parameters for an ATSC ouput.
    /// </summary>
    [Serializable]
    public struct AtscOutParsType : TsOutParsType
    {
        #region Private data members

        private AtscModPar m_Constellation;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;

        #endregion

        #region Public properties

        public AtscModPar Constellation
        {
            get { return m_Constellation; }
        }

        /// <summary>
        /// Gets or sets the rf carrier frequency
        /// </summary>
        /// <value>Setting <c>RfFrequencyType</c> instances.</value>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// Gets or sets the rf level
        /// </summary>
        /// <value>Setting <c>RfLevelType</c> instances.</value>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        #endregion

        public AtscOutParsType(AtscModPar constellation,
                               RfFrequencyType rfFrequency,
                               RfLevelType rfLevel)
        {
            m_Constellation = constellation;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }
    }

     /// <summary>
    /// The output parameters of a DTMB output.
    /// </summary>
    [Serializable]
    public struct DmbthOutParsType : TsOutParsType
    {
        #region Private data members

        private DtmbModPars m_Bandwidth;
        private DtmbModPars m_Constellation;
        private DtmbModPars m_GuardInterval;
        private DtmbModPars m_CodeRate;
        private DtmbModPars m_InterleaverMode;
        private DtmbModPars m_FrameNumbering;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the channel bandwidth
        /// </summary>
        /// <value>Setting <c>DtmbModPars</c> instances.</value>
        public DtmbModPars Bandwidth
        {
            get { return m_Bandwidth; }
        }

        /// <summary>
        /// Gets or sets the QAM constellation
        /// </summary>
        /// <value>Setting <c>DtmbModPars</c> instances.</value>
        public DtmbModPars Constellation
        {
            get { return m_Constellation; }
        }

        /// <summary>
        /// Gets or sets the guard interval
        /// </summary>
        /// <value>Setting <c>DtmbModPars</c> instances.</value>
        public DtmbModPars GuardInterval
        {
            get { return m_GuardInterval; }
        }

        /// <summary>
        /// Gets or sets the convolutional code rate
        /// </summary>
        /// <value>Setting <c>DtmbModPars</c> instances.</value>
        public DtmbModPars CodeRate
        {
            get { return m_CodeRate; }
        }

        /// <summary>
        /// Gets or sets the interleaver mode
        /// </summary>
        /// <value>Setting <c>DtmbModPars</c> instances.</value>
        public DtmbModPars InterleaverMode
        {
            get { return m_InterleaverMode; }
        }

        /// <summary>
        /// Gets or sets the frame numbering
        /// </summary>
        /// <value>Setting <c>DtmbModPars</c> instances.</value>
        public DtmbModPars FrameNumbering
        {
            get { return m_FrameNumbering; }
        }

        /// <summary>
        /// Gets or sets the rf carrier frequency
        /// </summary>
        /// <value>Setting <c>RfFrequencyType</c> instances.</value>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// Gets or sets the rf level
        /// </summary>
        /// <value>Setting <c>RfLevelType</c> instances.</value>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        #endregion

        public DmbthOutParsType(DtmbModPars bandwidth,
                                DtmbModPars constellation,
                                DtmbModPars guardInterval,
                                DtmbModPars codeRate,
                                DtmbModPars interleaverMode,
                                DtmbModPars frameNumbering,
                                RfFrequencyType rfFrequency,
                                RfLevelType rfLevel)
        {
            m_Bandwidth = bandwidth;
            m_Constellation = constellation;
            m_GuardInterval = guardInterval;
            m_CodeRate = codeRate;
            m_InterleaverMode = interleaverMode;
            m_FrameNumbering = frameNumbering;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }
    }

    /// <summary>
    /// Defines the output parameters of a DVB-c output.
    /// </summary>
    [Serializable]
    public struct DvbcOutParsType : TsOutParsType
    {
        #region Private data members

        private SymbolRateType m_SymbolRate;
        private ModType m_ModulationType;
        private RfFrequencyType m_RfFrequency;
        private RfLevelType m_RfLevel;
              
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the symbol rate.
        /// </summary>
        /// <value>Setting <c>SymbolRateType</c> instances.</value>
        public SymbolRateType SymbolRate
        {
            get { return m_SymbolRate; }
            set { m_SymbolRate = value; }
        }

        /// <summary>
        /// Gets the modulation type.
        /// </summary>
        public ModType ModulationType
        {
            get { return m_ModulationType; }
        }

        /// <summary>
        /// Gets or sets the rf carrier frequency
        /// </summary>
        /// <value>Setting <c>RfFrequencyType</c> instances.</value>
        public RfFrequencyType RfFrequency
        {
            get { return m_RfFrequency; }
            set { m_RfFrequency = value; }
        }

        /// <summary>
        /// Gets or sets the rf level
        /// </summary>
        /// <value>Setting <c>RfLevelType</c> instances.</value>
        public RfLevelType RfLevel
        {
            get { return m_RfLevel; }
            set { m_RfLevel = value; }
        }

        #endregion

        public DvbcOutParsType(SymbolRateType symbolRate,
            ModType modulationType,
            RfFrequencyType rfFrequency,
            RfLevelType rfLevel)
        {
            m_SymbolRate = symbolRate;
            m_ModulationType = modulationType;
            m_RfFrequency = rfFrequency;
            m_RfLevel = rfLevel;
        }
    }
}
