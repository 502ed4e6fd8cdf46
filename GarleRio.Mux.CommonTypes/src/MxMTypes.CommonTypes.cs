using System;
using System.Diagnostics.CodeAnalysis;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>SI remove level type.</summary>
    [Serializable]
    public struct RemoveLevelType
    {
        /// <summary>Undefined removeLevel constant.</summary>
        public static RemoveLevelType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public int m_RemoveLevel;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static RemoveLevelType()
        {
            Undefined = new RemoveLevelType(-1);
        }

        /// <summary>Constructor for an RemoveLevelType value.</summary>
        /// <param name="removeLevel">Remove level (range: 0 .. 4, use value '-1' exclusively for an undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public RemoveLevelType(int removeLevel)
        {
            if (removeLevel != -1 && (removeLevel < 0 || removeLevel > 4))
                throw new MuxOutOfRangeException("RemoveLevel value out of range");
            m_RemoveLevel = removeLevel;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="level1">First RemoveLevelType to compare.</param>
        /// <param name="level2">Second RemoveLevelType to compare.</param>
        /// <returns>True when the two RemoveLevelType are equal.</returns>
        public static bool operator ==(RemoveLevelType level1, RemoveLevelType level2)
        {
            return (level1.m_RemoveLevel == level2.m_RemoveLevel);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="level1">First RemoveLevelType to compare.</param>
        /// <param name="level2">Second RemoveLevelType to compare.</param>
        /// <returns>True when the two RemoveLevelType are not equal.</returns>
        public static bool operator !=(RemoveLevelType level1, RemoveLevelType level2)
        {
            return (level1.m_RemoveLevel != level2.m_RemoveLevel);
        }

        /// <summary>Returns whether this RemoveLevelType is undefined or not.</summary>
        /// <value>True when this RemoveLevelType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_RemoveLevel == -1); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            int result = m_RemoveLevel;
            if (result == -1)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("RemoveLevel value out of range");
        }
    }

    /// <summary>Version number type.</summary>
    [Serializable]
    public struct VersionNrType
    {
        /// <summary>Undefined versionNr constant.</summary>
        public static VersionNrType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public int m_VersionNr;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static VersionNrType()
        {
            Undefined = new VersionNrType(-1);
        }

        /// <summary>Constructor for an VersionNrType value.</summary>
        /// <param name="version">Version number (range: 0 .. 31, use value '-1' exclusively for an undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public VersionNrType(int version)
        {
            if (version != -1 && (version < 0 || version > 31))
                throw new MuxOutOfRangeException("VersionNr value out of range");
            m_VersionNr = version;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="version1">First VersionNrType to compare.</param>
        /// <param name="version2">Second VersionNrType to compare.</param>
        /// <returns>True when the two VersionNrType are equal.</returns>
        public static bool operator ==(VersionNrType version1, VersionNrType version2)
        {
            return (version1.m_VersionNr == version2.m_VersionNr);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="version1">First VersionNrType to compare.</param>
        /// <param name="version2">Second VersionNrType to compare.</param>
        /// <returns>True when the two VersionNrType are not equal.</returns>
        public static bool operator !=(VersionNrType version1, VersionNrType version2)
        {
            return (version1.m_VersionNr != version2.m_VersionNr);
        }

        /// <summary>Returns whether this VersionNrType is undefined or not.</summary>
        /// <value>True when this VersionNrType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_VersionNr == -1); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            int result = m_VersionNr;
            if (result == -1)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("VersionNr value out of range");
        }
    }

    /// <summary>Versioning time type.</summary>
    [Serializable]
    public struct VersionTimeType
    {
        /// <summary>Undefined numSeconds constant.</summary>
        public static VersionTimeType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public int m_NumSeconds;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static VersionTimeType()
        {
            Undefined = new VersionTimeType(-1);
        }

        /// <summary>Constructor for an VersionTimeType value.</summary>
        /// <param name="numSeconds">Version time in seconds (range: 0 .. 2^31, use value '-1' exclusively for an undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public VersionTimeType(int numSeconds)
        {
            if (numSeconds != -1 && (numSeconds < 0 || numSeconds > Int32.MaxValue))
                throw new MuxOutOfRangeException("NumSeconds value out of range");
            m_NumSeconds = numSeconds;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="numSeconds1">First VersionTimeType to compare.</param>
        /// <param name="numSeconds2">Second VersionTimeType to compare.</param>
        /// <returns>True when the two VersionTimeType are equal.</returns>
        public static bool operator ==(VersionTimeType numSeconds1, VersionTimeType numSeconds2)
        {
            return (numSeconds1.m_NumSeconds == numSeconds2.m_NumSeconds);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="numSeconds1">First VersionTimeType to compare.</param>
        /// <param name="numSeconds2">Second VersionTimeType to compare.</param>
        /// <returns>True when the two VersionTimeType are not equal.</returns>
        public static bool operator !=(VersionTimeType numSeconds1, VersionTimeType numSeconds2)
        {
            return (numSeconds1.m_NumSeconds != numSeconds2.m_NumSeconds);
        }

        /// <summary>Returns whether this VersionTimeType is undefined or not.</summary>
        /// <value>True when this VersionTimeType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_NumSeconds == -1); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            int result = m_NumSeconds;
            if (result == -1)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("NumSeconds value out of range");
        }
    }

    /// <summary>Time type.</summary>
    [Serializable]
    public partial struct TimeType
    {
        /// <summary>Undefined time constant.</summary>
        public static TimeType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public long m_Time;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static TimeType()
        {
            Undefined = new TimeType(-1);
        }

        /// <summary>Constructor for an TimeType value.</summary>
        /// <param name="time">Time value in seconds (range: 0 .. 2^40, use values '-1' and '2^40-1' exclusively for an
        /// undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public TimeType(long time)
        {
            if (time != -1 && ( time < 0 || time >= (1L << 40)))
                throw new MuxOutOfRangeException("Time value out of range");
            m_Time = time;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="time1">First TimeType to compare.</param>
        /// <param name="time2">Second TimeType to compare.</param>
        /// <returns>True when the two TimeType are equal.</returns>
        public static bool operator ==(TimeType time1, TimeType time2)
        {
            return (time1.m_Time == time2.m_Time);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="time1">First TimeType to compare.</param>
        /// <param name="time2">Second TimeType to compare.</param>
        /// <returns>True when the two TimeType are not equal.</returns>
        public static bool operator !=(TimeType time1, TimeType time2)
        {
            return (time1.m_Time != time2.m_Time);
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            if (IsUndefined)
                return "Undefined";
            else
                return m_Time.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("Time value out of range");
        }

        /// <summary>Returns whether this TimeType is undefined or not.</summary>
        /// <value>True when this TimeType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_Time == -1 || m_Time == 0xFFFFFFFFFFL); }
        }

        /// <summary>Add a time offset to the time.</summary>
        /// <param name="offset">Time offset (can be negative).</param>
        public void AddOffset(TimeSpan offset)
        {
            if (!IsUndefined && offset.TotalSeconds != 0)
            {
                DateTime t = this.ToDateTime();
                t = t + offset;
                TimeType newTime = FromDateTime(t);
                this.m_Time = newTime.m_Time;
            }
        }

        /// <summary>Returns the Modified Julian Day (MJD) component of the Time struture.</summary>
        public UInt32 ToMJD()
        {
            return (UInt32)(m_Time >> 24);
        }

        private static UInt32 DateToMjd(UInt32 Y, UInt32 M, UInt32 D)
        {
            // Calculation if month January or February
            UInt32 n;
            if (M == 1 || M == 2)
                n = 1;
            else
                n = 0;
            return (D + (UInt32)((M + n * 12 + 1) * 30.6001) + (UInt32)((Y - n) * 365.25)
                + 14956);
        }

        /// <summary>Create a TimeType value from an instance of DateTime (assuming its 'Kind'
        /// is set to Utc).</summary>
        public static TimeType FromDateTime(DateTime utcTime)
        {
            UInt32 D = (UInt32)utcTime.Day;
            UInt32 M = (UInt32)utcTime.Month;
            UInt32 Y = (UInt32)(utcTime.Year - 1900);
            UInt32 N;
            if (M == 1 || M == 2)
                N = 1;
            else
                N = 0;
            long timeValue = (((long)utcTime.Hour / 10) << 20) |
                (((long)(D + (UInt32)((M + N * 12 + 1) * 30.6001) + (UInt32)((Y - N) * 365.25) + 14956)) << 24);
            timeValue |= (((long)utcTime.Hour % 10) << 16) |
                (((long)utcTime.Minute / 10) << 12) |
                (((long)utcTime.Minute % 10) << 8) |
                (((long)utcTime.Second / 10) << 4) |
                ((long)utcTime.Second % 10);
            TimeType t = new TimeType(timeValue);
            return t;
        }
    }

    /// <summary>Duration type.</summary>
    [Serializable]
    public struct DurationType
    {
        /// <summary>Undefined duration constant.</summary>
        public static DurationType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public int m_Duration;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static DurationType()
        {
            Undefined = new DurationType(-1);
        }

        /// <summary>Constructor for a DurationType value.</summary>
        /// <param name="duration">Duration in seconds (range: 0 .. 2^24-1, use value '-1' or '2^24-1' exclusively for an
        /// undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value out of valid range.</exception>
        public DurationType(int duration)
        {
            if (duration != -1 && duration != 0xFFFFFF && (duration < 0 || duration >= (1 << 24)))
                throw new MuxOutOfRangeException("Duration value out of range");
            m_Duration = duration;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="duration1">First DurationType to compare.</param>
        /// <param name="duration2">Second DurationType to compare.</param>
        /// <returns>True when the two DurationType are equal.</returns>
        public static bool operator ==(DurationType duration1, DurationType duration2)
        {
            return (duration1.m_Duration == duration2.m_Duration);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="duration1">First DurationType to compare.</param>
        /// <param name="duration2">Second DurationType to compare.</param>
        /// <returns>True when the two DurationType are not equal.</returns>
        public static bool operator !=(DurationType duration1, DurationType duration2)
        {
            return (duration1.m_Duration != duration2.m_Duration);
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            if (IsUndefined)
                return "Undefined";
            else
                return m_Duration.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("Duration value out of range");
        }

        /// <summary>Returns whether this DurationType is undefined or not.</summary>
        /// <value>True when this DurationType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_Duration == -1 || m_Duration == 0xFFFFFF); }
        }

        /// <summary>Returns the duration as number of seconds.</summary>
        public int ToNumSeconds()
        {
            if (IsUndefined)
                return -1;
            
            int hours = ((m_Duration >> 20) & 0xF) * 10 + ((m_Duration >> 16) & 0xF);
            int minutes =  ((m_Duration >> 12) & 0xF) * 10 + ((m_Duration >> 8) & 0xF);
            int seconds =  ((m_Duration >> 4) & 0xF) * 10 + (m_Duration & 0xF);
            return (((hours * 60 + minutes) * 60 + seconds));
        }

        /// <summary>Create a DurationType value from a number of seconds.</summary>
        /// <param name="numSeconds">Duration in seconds.</param>
        public static DurationType FromNumSeconds(int numSeconds)
        {
            if (numSeconds == -1)
            {
                DurationType t = new DurationType(0xFFFFFF);
                return t;
            }
            else
            {
                int hours = numSeconds / 3600;
                int num = (numSeconds - (hours * 3600));
                int minutes = (num)/ 60;
                int seconds = numSeconds - (numSeconds / 60) * 60;

                int bcdHours0 = hours / 10;
                int bcdMin0 = minutes / 10;
                int bcdSec0 = seconds / 10;

                DurationType t = new DurationType((((bcdHours0 * 6 + hours) * 256 + (bcdMin0 * 6 + minutes)) * 256)
                    + (bcdSec0 * 6 + seconds));
                return t;
            }
        }


    }

    /// <summary>Cycle rate type.</summary>
    [Serializable]
    public struct CycleRateType
    {
        /// <summary>Undefined cycle rate constant.</summary>
        public static CycleRateType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public double m_CycleRate;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static CycleRateType()
        {
            Undefined = new CycleRateType(-1);
        }

        /// <summary>Constructor for an CycleRateType value.</summary>
        /// <param name="cycleRate">Cycle rate (range: 0.00167 .. 40, use negative value to indicate
        /// undefined values).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public CycleRateType(double cycleRate)
        {
            if (!(cycleRate < 0) && (!(cycleRate >= 0.00167) || !(cycleRate <= 40)))
                throw new MuxOutOfRangeException("CycleRate value out of range");
            m_CycleRate = cycleRate;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="cycleRate1">First CycleRateType to compare.</param>
        /// <param name="cycleRate2">Second CycleRateType to compare.</param>
        /// <returns>True when the two CycleRateType are equal.</returns>
        public static bool operator ==(CycleRateType cycleRate1, CycleRateType cycleRate2)
        {
            return (cycleRate1.m_CycleRate == cycleRate2.m_CycleRate);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="cycleRate1">First CycleRateType to compare.</param>
        /// <param name="cycleRate2">Second CycleRateType to compare.</param>
        /// <returns>True when the two CycleRateType are not equal.</returns>
        public static bool operator !=(CycleRateType cycleRate1, CycleRateType cycleRate2)
        {
            return (cycleRate1.m_CycleRate != cycleRate2.m_CycleRate);
        }
        /// <summary>Returns whether this CycleRateType is undefined or not.</summary>
        /// <value>True when this CycleRateType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_CycleRate < 0); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            double result = m_CycleRate;
            if (result < 0)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("CycleRate value out of range");
        }
    }

    /// <summary>Bitrate type.</summary>
    [Serializable]
    public struct BitrateType
    {
        /// <summary>Undefined bitrate constant.</summary>
        public static BitrateType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public int m_Bitrate;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static BitrateType()
        {
            Undefined = new BitrateType(-1);
        }

        /// <summary>Constructor for an BitrateType value.</summary>
        /// <param name="bitrate">Bitrate in bits-per-second (range: 0 .. 2^31, use value '-1' exclusively for an
        /// undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public BitrateType(int bitrate)
        {
            if (bitrate != -1 && (bitrate < 0 || bitrate > Int32.MaxValue))
                throw new MuxOutOfRangeException("Bitrate value out of range");
            m_Bitrate = bitrate;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="bitrate1">First BitrateType to compare.</param>
        /// <param name="bitrate2">Second BitrateType to compare.</param>
        /// <returns>True when the two BitrateType are equal.</returns>
        public static bool operator ==(BitrateType bitrate1, BitrateType bitrate2)
        {
            return (bitrate1.m_Bitrate == bitrate2.m_Bitrate);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="bitrate1">First BitrateType to compare.</param>
        /// <param name="bitrate2">Second BitrateType to compare.</param>
        /// <returns>True when the two BitrateType are not equal.</returns>
        public static bool operator !=(BitrateType bitrate1, BitrateType bitrate2)
        {
            return (bitrate1.m_Bitrate != bitrate2.m_Bitrate);
        }

        /// <summary>Returns whether this BitrateType is undefined or not.</summary>
        /// <value>True when this BitrateType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_Bitrate == -1); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            int result = m_Bitrate;
            if (result == -1)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("Bitrate value out of range");
        }
    }

    /// <summary>Symbol rate type.</summary>
    [Serializable]
    public struct SymbolRateType
    {
        /// <summary>Undefined symbol rate constant.</summary>
        public static SymbolRateType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public int m_SymbolRate;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static SymbolRateType()
        {
            Undefined = new SymbolRateType(-1);
        }

        /// <summary>Constructor for an SymbolRateType value.</summary>
        /// <param name="symbolRate">Symbol rate in symbols-per-second (range: 0 .. 2^31, use value '-1' exclusively for an
        /// undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public SymbolRateType(int symbolRate)
        {
            if (symbolRate != -1 && (symbolRate < 0 || symbolRate > Int32.MaxValue))
                throw new MuxOutOfRangeException("SymbolRate value out of range");
            m_SymbolRate = symbolRate;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="symRate1">First SymbolRateType to compare.</param>
        /// <param name="symRate2">Second SymbolRateType to compare.</param>
        /// <returns>True when the two SymbolRateType are equal.</returns>
        public static bool operator ==(SymbolRateType symRate1, SymbolRateType symRate2)
        {
            return (symRate1.m_SymbolRate == symRate2.m_SymbolRate);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="symRate1">First SymbolRateType to compare.</param>
        /// <param name="symRate2">Second SymbolRateType to compare.</param>
        /// <returns>True when the two SymbolRateType are not equal.</returns>
        public static bool operator !=(SymbolRateType symRate1, SymbolRateType symRate2)
        {
            return (symRate1.m_SymbolRate != symRate2.m_SymbolRate);
        }

        /// <summary>Returns whether this SymbolRateType is undefined or not.</summary>
        /// <value>True when this SymbolRateType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_SymbolRate == -1); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            int result = m_SymbolRate;
            if (result == -1)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("SymbolRate value out of range");
        }
    }

    /// <summary>Section distance type.</summary>
    [Serializable]
    public struct SectionDistanceType
    {
        /// <summary>Undefined section distance constant.</summary>
        public static SectionDistanceType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public int m_SectionDistance;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static SectionDistanceType()
        {
            Undefined = new SectionDistanceType(-1);
        }
        /// <summary>Constructor for an SectionDistanceType value.</summary>
        /// <param name="sectionDistance">Section distance percentage (range: 0 .. 100, use value '-1' exclusively for an
        /// undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public SectionDistanceType(int sectionDistance)
        {
            if (sectionDistance != -1 && (sectionDistance < 0 || sectionDistance > 100))
                throw new MuxOutOfRangeException("SectionDistance value out of range");
            m_SectionDistance = sectionDistance;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="sectionDistance1">First SectionDistanceType to compare.</param>
        /// <param name="sectionDistance2">Second SectionDistanceType to compare.</param>
        /// <returns>True when the two SectionDistanceType are equal.</returns>
        public static bool operator ==(SectionDistanceType sectionDistance1, SectionDistanceType sectionDistance2)
        {
            return (sectionDistance1.m_SectionDistance == sectionDistance2.m_SectionDistance);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="sectionDistance1">First SectionDistanceType to compare.</param>
        /// <param name="sectionDistance2">Second SectionDistanceType to compare.</param>
        /// <returns>True when the two SectionDistanceType are not equal.</returns>
        public static bool operator !=(SectionDistanceType sectionDistance1, SectionDistanceType sectionDistance2)
        {
            return (sectionDistance1.m_SectionDistance != sectionDistance2.m_SectionDistance);
        }
        /// <summary>Returns whether this SectionDistanceType is undefined or not.</summary>
        /// <value>True when this SectionDistanceType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_SectionDistance == -1); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            int result = m_SectionDistance;
            if (result == -1)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("SectionDistance value out of range");
        }
    }


    /// <summary>THE Rf Frequency.</summary>
    [Serializable]
    public struct RfFrequencyType
    {
        /// <summary>Undefined rfFrequency constant.</summary>
        public static RfFrequencyType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public long m_RfFrequency;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static RfFrequencyType()
        {
            Undefined = new RfFrequencyType(-1);
        }
        /// <summary>Constructor for an RFFrequency value.</summary>
        /// <param name="rfFrequency">Rf frequency in Hz (use value '-1' exclusively for an undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public RfFrequencyType(long rfFrequency)
        {
            if (rfFrequency != -1 && (rfFrequency < 0 || rfFrequency > 1099511627775))
                throw new MuxOutOfRangeException("RfFrequency value out of range");
            m_RfFrequency = rfFrequency;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="rfFrequency1">First RfFrequencyType to compare.</param>
        /// <param name="rfFrequency2">Second RfFrequencyType to compare.</param>
        /// <returns>True when the two RfFrequencyType are equal.</returns>
        public static bool operator ==(RfFrequencyType rfFrequency1, RfFrequencyType rfFrequency2)
        {
            return (rfFrequency1.m_RfFrequency == rfFrequency2.m_RfFrequency);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="rfFrequency1">First RfFrequencyType to compare.</param>
        /// <param name="rfFrequency2">Second RfFrequencyType to compare.</param>
        /// <returns>True when the two RfFrequencyType are not equal.</returns>
        public static bool operator !=(RfFrequencyType rfFrequency1, RfFrequencyType rfFrequency2)
        {
            return (rfFrequency1.m_RfFrequency != rfFrequency2.m_RfFrequency);
        }
        /// <summary>Returns whether this RFFrequencyType is undefined or not.</summary>
        /// <value>True when this RfFrequencyType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_RfFrequency == -1); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            long result = m_RfFrequency;
            if (result == -1)
                return "Undefined";
            return result.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("RfFrequency value out of range");
        }
    }

    /// <summary>RF Level type.</summary>
    [Serializable]
    public struct RfLevelType
    {
        /// <summary>Undefined level constant.</summary>
        public static RfLevelType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public double m_RfLevel;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static RfLevelType()
        {
            Undefined = new RfLevelType(Double.NegativeInfinity);
        }
        /// <summary>Constructor for an RfLevelType value.</summary>
        /// <param name="level">Level in dBm (range: -200 .. 100, use value '-Inf' exclusively for an undefined value).</param>
        /// <exception cref="MuxOutOfRangeException">Value outside valid range.</exception>
        public RfLevelType(double level)
        {
            if (!double.IsNegativeInfinity(level)
                && (!(level >= -200) || !(level <= 100)))
                throw new MuxOutOfRangeException("RfLevel value out of range");
            m_RfLevel = level;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="level1">First RfLevelType to compare.</param>
        /// <param name="level2">Second RfLevelType to compare.</param>
        /// <returns>True when the two RfLevelType are equal.</returns>
        public static bool operator ==(RfLevelType level1, RfLevelType level2)
        {
            return (level1.m_RfLevel == level2.m_RfLevel);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="level1">First RfLevelType to compare.</param>
        /// <param name="level2">Second RfLevelType to compare.</param>
        /// <returns>True when the two RfLevelType are not equal.</returns>
        public static bool operator !=(RfLevelType level1, RfLevelType level2)
        {
            return (level1.m_RfLevel != level2.m_RfLevel);
        }

        /// <summary>Returns whether this RfLevelType is undefined or not.</summary>
        /// <value>True when this RfLevelType is undefined.</value>
        public bool IsUndefined
        {
            get { return double.IsNegativeInfinity(m_RfLevel); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            if (double.IsNegativeInfinity(m_RfLevel))
                return "Undefined";
            else
                return m_RfLevel.ToString();
        }

        private void MustBeValid(bool valid)
        {
            if (!valid)
                throw new MuxOutOfRangeException("RfLevel value out of range");
        }
    }

    /// <summary>Language code type.</summary>
    [Serializable]
    public struct LanguageCodeType
    {
        /// <summary>Undefined LanguagecodeType constant.</summary>
        public static LanguageCodeType Undefined;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public byte m_LanguageCode0;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public byte m_LanguageCode1;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public byte m_LanguageCode2;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static LanguageCodeType()
        {
            LanguageCodeType t = new LanguageCodeType();
            t.m_LanguageCode0 = 0xFF;
            t.m_LanguageCode1 = 0xFF;
            t.m_LanguageCode2 = 0xFF;
            Undefined = t;
        }
        /// <summary>Constructor for an LanguageCodeType value from a string.</summary>
        /// <param name="langCode">Language code string(3 chars).</param>
        /// <exception cref="MuxOutOfRangeException">Invalid langCode-string.</exception>
        public LanguageCodeType(string langCode)
        {
            if (langCode != null && langCode.Length == 3)
            {
                m_LanguageCode0 = (byte)langCode[0];
                m_LanguageCode1 = (byte)langCode[1];
                m_LanguageCode2 = (byte)langCode[2];
            }
            else
                throw new MuxOutOfRangeException("Invalid language code");
        }

        /// <summary>Constructor for an LanguageCodeType value from a pointer to three bytes.</summary>
        public unsafe LanguageCodeType(byte* languageCode)
        {
            m_LanguageCode0 = (*(languageCode + 0));
            m_LanguageCode1 = (*(languageCode + 1));
            m_LanguageCode2 = (*(languageCode + 2));
        }

        /// <summary>Constructs a LanguageCodeType from individual chars.</summary>
        public LanguageCodeType(byte char0, byte char1, byte char2)
        {
            m_LanguageCode0 = char0;
            m_LanguageCode1 = char1;
            m_LanguageCode2 = char2;
        }


        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="languageCode1">First LanguageCodeType to compare.</param>
        /// <param name="languageCode2">Second LanguageCodeType to compare.</param>
        /// <returns>True when the two LanguageCodeType are equal.</returns>
        public static bool operator ==(LanguageCodeType languageCode1, LanguageCodeType languageCode2)
        {
            return (languageCode1.m_LanguageCode0 == languageCode2.m_LanguageCode0 &&
                languageCode1.m_LanguageCode1 == languageCode2.m_LanguageCode1 &&
                languageCode1.m_LanguageCode2 == languageCode2.m_LanguageCode2);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="languageCode1">First LanguageCodeType to compare.</param>
        /// <param name="languageCode2">Second LanguageCodeType to compare.</param>
        /// <returns>True when the two LanguageCodeType are not equal.</returns>
        public static bool operator !=(LanguageCodeType languageCode1, LanguageCodeType languageCode2)
        {
            return !(languageCode1 == languageCode2);
        }

        /// <summary>Returns whether this LanguageCodeType is undefined or not.</summary>
        /// <value>True when this LanguageCodeType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_LanguageCode0 == 255 && m_LanguageCode1 == 255 && m_LanguageCode2 == 255); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            if (IsUndefined)
                return "Undefined";
            return ""
                + (Char)m_LanguageCode0
                + (Char)m_LanguageCode1
                + (Char)m_LanguageCode2;
        }
    }

    /// <summary>IP address type.</summary>
    [Serializable]
    public struct IpAddressType
    {
        private byte m_IpAddr0;
        private byte m_IpAddr1;
        private byte m_IpAddr2;
        private byte m_IpAddr3;

        /// <summary>Undefined IpAddress constant.</summary>
        public static IpAddressType Undefined;

        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static IpAddressType()
        {
            IpAddressType t = new IpAddressType();
            t.m_IpAddr0 = 0xFF;
            t.m_IpAddr1 = 0xFF;
            t.m_IpAddr2 = 0xFF;
            t.m_IpAddr3 = 0xFF;
            Undefined = t;
        }

        /// <summary>First octet of the IpAddress.</summary>
        public byte IpAddr0
        {
            get { return m_IpAddr0; }
            set { m_IpAddr0 = value; }
        }

        /// <summary>Second octet of the IpAddress.</summary>
        public byte IpAddr1  
        {
            get { return m_IpAddr1; }
            set { m_IpAddr1 = value; }
        }

        /// <summary>Third octet of the IpAddress.</summary>
        public byte IpAddr2
        {
            get { return m_IpAddr2; }
            set { m_IpAddr2 = value; }
        }

        /// <summary>Fourth octet of the IpAddress.</summary>
        public byte IpAddr3
        {
            get { return m_IpAddr3; }
            set { m_IpAddr3 = value; }
        }

        /// <summary>Constructor for a IpAddressType value.</summary>
        /// <param name="ipAddr0">First octet of the IpAddress.</param>
        /// <param name="ipAddr1">Second octet of the IpAddress.</param>
        /// <param name="ipAddr2">Third octet of the IpAddress.</param>
        /// <param name="ipAddr3">Fourth octet of the IpAddress.</param>
        public IpAddressType(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
        {
            m_IpAddr0 = ipAddr0;
            m_IpAddr1 = ipAddr1;
            m_IpAddr2 = ipAddr2;
            m_IpAddr3 = ipAddr3;
        }

        /// <summary>Indicates equality ('==' operator).</summary>
        /// <param name="ipAddress1">First ipAddressType to compare.</param>
        /// <param name="ipAddress2">Second ipAddressType to compare.</param>
        /// <returns>True when the two ipAddressTypes are equal.</returns>
        public static bool operator ==(IpAddressType ipAddress1, IpAddressType ipAddress2)
        {
            return (ipAddress1.m_IpAddr0 == ipAddress2.m_IpAddr0 && ipAddress1.m_IpAddr1 == ipAddress2.m_IpAddr1
                && ipAddress1.m_IpAddr2 == ipAddress2.m_IpAddr2 && ipAddress1.m_IpAddr3 == ipAddress2.m_IpAddr3);
        }

        /// <summary>Indicates inequality ('!=' operator).</summary>
        /// <param name="ipAddress1">First ipAddressType to compare.</param>
        /// <param name="ipAddress2">Second ipAddressType to compare.</param>
        /// <returns>True when the two ipAddressTypes are unequal.</returns>
        public static bool operator !=(IpAddressType ipAddress1, IpAddressType ipAddress2)
        {
            return !(ipAddress1 == ipAddress2);
        }

        /// <summary>Returns whether this ipAddressType is undefined or not.</summary>
        /// <value>True when this ipAddressType is undefined.</value>
        public bool IsUndefined
        {
            get { return (m_IpAddr0 == 255 && m_IpAddr1 == 255 && m_IpAddr2 == 255 && m_IpAddr3 == 255); }
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            if (IsUndefined)
                return "Undefined";
            return (m_IpAddr0.ToString() + "." + m_IpAddr1.ToString() + "."
                + m_IpAddr2.ToString() + "." + m_IpAddr3.ToString());
        }
    }

    /// <summary>ItemSubsetSel type.</summary>
    [Serializable]
    public struct ItemSubsetSelType
    {
        private SelectionMethod m_SelMethod;
        private ItemSelType[] m_ItemSels;

        /// <summary>Get/set the selection method of the ItemSubsetSel structure.</summary>
        public SelectionMethod SelMethod
        {
            get { return m_SelMethod; }
            private set { m_SelMethod = value; }
        }

        /// <summary>Get/set the itemSels of the instance.</summary>
        public ItemSelType[] ItemSels
        {
            get { return m_ItemSels; }
            private set { m_ItemSels = value; }
        }

        /// <summary>Constructor for a ItemSubsetSel instance.</summary>
        /// <param name="selMethod">SelectionMethod value.</param>
        /// <param name="itemSels">Corresponding ItemSelType values.</param>
        public ItemSubsetSelType(SelectionMethod selMethod, ItemSelType[] itemSels)
        {
            m_SelMethod = selMethod;
            m_ItemSels = itemSels;
        }
    }

    /// <summary>DvbNwSelType type.(implements NwSelType).</summary>
    [Serializable]
    public struct DvbNwSelType : NwSelType
    {
        private NwIdType m_NwId;

        /// <summary>Get/set the nwId of the DvbNwSelType structure.</summary>
        public NwIdType NwId
        {
            get { return m_NwId; }
            private set { m_NwId = value; }
        }

        /// <summary>Constructor for a DvbNwSelType value.</summary>
        /// <param name="nwId">NwId value.</param>
        public DvbNwSelType(NwIdType nwId)
        {
            NwIdType t = nwId;
            m_NwId = t;
        }

        /// <summary>Returns the surrogate-free exact string representation.</summary>
        public override string ToString()
        {
            NwIdType t = m_NwId;
            return "" + "(" + t.ToString() + ")";
        }
    }

    /// <summary>NwSel type.</summary>
    [Serializable]
    public struct NwSel
    {
        /// <summary>Returns a DvbNwSel instance (implements NwSelType).</summary>
        public static DvbNwSelType DvbNwSel(NwIdType nwId)
        {
            DvbNwSelType ret = new DvbNwSelType(nwId);
            return ret;
        }
    }
}
