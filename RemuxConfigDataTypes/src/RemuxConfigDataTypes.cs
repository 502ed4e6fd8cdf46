/*
 * Holds the output transmission settings for two kinds of transport stream output as mutable value
 * types that implement TsOutParsType: DvbhOutParsType carries OFDM layout settings plus cell, time
 * slicing and MPE-FEC values, and DvbsOutParsType carries a symbol rate and rolloff. In both
 * structs, each field declared here is filled by a constructor and read back through a property of
 * its own. Some properties also have setters, while others can only be fixed at construction.
 * Because these are structs, they are copied on assignment, so setting a property on a copy leaves
 * the original value unchanged.
 */
namespace RemuxConfigDataTypes
{
    public partial struct DvbhOutParsType : TsOutParsType
    {
        /// <summary>
        /// Sets every field declared in this part of the struct. The parameter order differs from
        /// the assignment order: timeSlicing and mpeFec come before rfFrequency in the list. Since
        /// cellIdentifier, timeSlicing and mpeFec are all int, arguments passed in the wrong
        /// positions still compile and are stored silently.
        /// </summary>
        public DvbhOutParsType(
            GarleRio.Mux.CommonTypes.ModType modulationType,
            GarleRio.Mux.CommonTypes.ModCodeRate codeRate, 
            GarleRio.Mux.CommonTypes.OfdmBandwidth bandwidth, 
            GarleRio.Mux.CommonTypes.OfdmConstellation constellation, 
            GarleRio.Mux.CommonTypes.OfdmGuardInterval guardInterval, 
            GarleRio.Mux.CommonTypes.OfdmInterleaving interleaving, 
            GarleRio.Mux.CommonTypes.OfdmTransmissionMode transmissionMode,
            int cellIdentifier,
            int timeSlicing, 
            int mpeFec,
            GarleRio.Mux.CommonTypes.RfFrequencyType rfFrequency,
            GarleRio.Mux.CommonTypes.RfLevelType rfLevel)
        {
            this.modulationType = modulationType;
            this.codeRate = codeRate;
            this.bandwidth = bandwidth;
            this.constellation = constellation;
            this.guardInterval = guardInterval;
            this.interleaving = interleaving;
            this.transmissionMode = transmissionMode;
            this.cellIdentifier = cellIdentifier;
            this.rfFrequency = rfFrequency;
            this.rfLevel = rfLevel;
            this.timeSlicing = timeSlicing;
            this.mpeFec = mpeFec;
        }

        /// <summary>
        /// ModulationType and CodeRate can be read and changed after construction, unlike the OFDM
        /// layout properties further down.
        /// </summary>
        public GarleRio.Mux.CommonTypes.ModType ModulationType
        {
            get { return this.modulationType; }
            set { this.modulationType = value; }
        }

        public GarleRio.Mux.CommonTypes.ModCodeRate CodeRate
        {
            get { return this.codeRate; }
            set { this.codeRate = value; }
        }

        /// <summary>
        /// Bandwidth and the four OFDM properties after it have no setter, so once a value is built
        /// they can only be changed by constructing a new struct.
        /// </summary>
        public GarleRio.Mux.CommonTypes.OfdmBandwidth Bandwidth
        {
            get { return this.bandwidth; }
        }

        public GarleRio.Mux.CommonTypes.OfdmConstellation Constellation
        {
            get { return this.constellation; }
        }

        public GarleRio.Mux.CommonTypes.OfdmGuardInterval GuardInterval
        {
            get { return this.guardInterval; }
        }

        public GarleRio.Mux.CommonTypes.OfdmInterleaving Interleaving
        {
            get { return this.interleaving; }
        }

        public GarleRio.Mux.CommonTypes.OfdmTransmissionMode TransmissionMode
        {
            get { return this.transmissionMode; }
        }

        public GarleRio.Mux.CommonTypes.RfFrequencyType RfFrequency
        {
            get { return this.rfFrequency; }
            set { this.rfFrequency = value; }
        }

        public GarleRio.Mux.CommonTypes.RfLevelType RfLevel
        {
            get { return this.rfLevel; }
            set { this.rfLevel = value; }
        }

        public int CellIdentifier
        {
            get { return this.cellIdentifier; }
            set { this.cellIdentifier = value; }
        }

        /// <summary>
        /// TimeSlicing and MpeFec are plain ints stored as given, with no range check in this code.
        /// </summary>
        public int TimeSlicing
        {
            get { return this.timeSlicing; }
            set { this.timeSlicing = value; }
        }

        public int MpeFec
        {
            get { return this.mpeFec; }
            set { this.mpeFec = value; }
        }

        /// <summary>
        /// A default(DvbhOutParsType) leaves all of these at their type defaults, because a struct
        /// can always be created without running the constructor above.
        /// </summary>
        private GarleRio.Mux.CommonTypes.ModType modulationType;
        private GarleRio.Mux.CommonTypes.ModCodeRate codeRate;
        private GarleRio.Mux.CommonTypes.OfdmBandwidth bandwidth;
        private GarleRio.Mux.CommonTypes.OfdmConstellation constellation;
        private GarleRio.Mux.CommonTypes.OfdmGuardInterval guardInterval;
        private GarleRio.Mux.CommonTypes.OfdmInterleaving interleaving;
        private GarleRio.Mux.CommonTypes.OfdmTransmissionMode transmissionMode;
        private GarleRio.Mux.CommonTypes.RfFrequencyType rfFrequency;
        private GarleRio.Mux.CommonTypes.RfLevelType rfLevel;
        private int cellIdentifier;
        private int timeSlicing;
        private int mpeFec;
    }

    public partial struct DvbsOutParsType : TsOutParsType
    {
        /// <summary>
        /// Full constructor; it is the only way to give rolloff a value other than its default,
        /// since Rolloff has no setter.
        /// </summary>
        public DvbsOutParsType(
            GarleRio.Mux.CommonTypes.SymbolRateType symbolRate, 
            GarleRio.Mux.CommonTypes.ModType modulationType,
            GarleRio.Mux.CommonTypes.ModCodeRate codeRate, 
            GarleRio.Mux.CommonTypes.DvbsRolloff rolloff, 
            GarleRio.Mux.CommonTypes.RfFrequencyType rfFrequency,
            GarleRio.Mux.CommonTypes.RfLevelType rfLevel)
        {
            this.symbolRate = symbolRate;
            this.modulationType = modulationType;
            this.codeRate = codeRate;
            this.rolloff = rolloff;
            this.rfFrequency = rfFrequency;
            this.rfLevel = rfLevel;
        }

        /// <summary>
        /// Overload without rolloff. The field is set explicitly to default(DvbsRolloff) so that
        /// every field is assigned, and Rolloff then reports that default value.
        /// </summary>
        public DvbsOutParsType(
            GarleRio.Mux.CommonTypes.SymbolRateType symbolRate, 
            GarleRio.Mux.CommonTypes.ModType modulationType,
            GarleRio.Mux.CommonTypes.ModCodeRate codeRate, 
            GarleRio.Mux.CommonTypes.RfFrequencyType rfFrequency,
            GarleRio.Mux.CommonTypes.RfLevelType rfLevel)
        {
            this.symbolRate = symbolRate;
            this.modulationType = modulationType;
            this.codeRate = codeRate;
            this.rolloff = default(GarleRio.Mux.CommonTypes.DvbsRolloff);
            this.rfFrequency = rfFrequency;
            this.rfLevel = rfLevel;
        }

        /// <summary>
        /// SymbolRate, ModulationType, CodeRate and the RF properties can be changed after
        /// construction; Rolloff cannot.
        /// </summary>
        public GarleRio.Mux.CommonTypes.SymbolRateType SymbolRate
        {
            get { return this.symbolRate; }
            set { this.symbolRate = value; }
        }

        public GarleRio.Mux.CommonTypes.ModType ModulationType
        {
            get { return this.modulationType; }
            set { this.modulationType = value; }
        }

        public GarleRio.Mux.CommonTypes.ModCodeRate CodeRate
        {
            get { return this.codeRate; }
            set { this.codeRate = value; }
        }

        public GarleRio.Mux.CommonTypes.DvbsRolloff Rolloff
        {
            get { return this.rolloff; }
        }

        public GarleRio.Mux.CommonTypes.RfFrequencyType RfFrequency
        {
            get { return this.rfFrequency; }
            set { this.rfFrequency = value; }
        }

        public GarleRio.Mux.CommonTypes.RfLevelType RfLevel
        {
            get { return this.rfLevel; }
            set { this.rfLevel = value; }
        }

        private GarleRio.Mux.CommonTypes.SymbolRateType symbolRate;
        private GarleRio.Mux.CommonTypes.ModType modulationType;
        private GarleRio.Mux.CommonTypes.ModCodeRate codeRate;
        private GarleRio.Mux.CommonTypes.DvbsRolloff rolloff;
        private GarleRio.Mux.CommonTypes.RfFrequencyType rfFrequency;
        private GarleRio.Mux.CommonTypes.RfLevelType rfLevel;
    }
}
