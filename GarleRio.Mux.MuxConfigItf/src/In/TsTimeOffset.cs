using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Time offset to correct for clock offsets</summary>
    public class TsTimeOffset : MarshalByRefObject
    {
        private TimeSpan m_TimeOffset;
        
        /// <summary>Gets/sets the time offset with respect to UTC</summary>
        public TimeSpan TimeOffset
        {
            get{ return m_TimeOffset; }
            set{ m_TimeOffset = value; }
        }

        /// <summary>Constructor</summary>
        internal TsTimeOffset() { m_TimeOffset = new TimeSpan(0); }
    }

    /// <summary>Time correction by attempting to sync TS time with UTC</summary>
    [Serializable]
    public struct TsTimeCorrectionByFixedTsTime : TsTimeCorrectionType
    {
        /// <summary>Gets/sets the TS time</summary>
        public DateTime TsTime { get; set; }

        /// <summary>Constructor</summary>
        public TsTimeCorrectionByFixedTsTime(DateTime tsTime)
        {
            TsTime = tsTime;
        }
    }

    #region Definition of class containing type-specific details for time correction
    /// <summary>Class storing type-specific details for time correction</summary>
    public class TsTimeCorrection : MarshalByRefObject
	{
		private TsTimeCorrectionType m_TimeCorrection;

		/// <summary>Gets/sets the time correction mode</summary>
		public TsTimeCorrectionType TimeCorrection
		{
			get { return m_TimeCorrection; }
			set { m_TimeCorrection = value; }
		}

		/// <summary>Constructor</summary>
		internal TsTimeCorrection() { m_TimeCorrection = (TsTimeCorrectionType)(new TsTimeCorrectionNone()); }
    }
    #endregion
}
