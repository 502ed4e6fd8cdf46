using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Time type: 16 bit Modified Julian Day and 24 bit BCD coded hours, minutes and seconds</summary>
    public partial struct TimeType
    {
        /// <summary>Convert to a DateTime (with its 'Kind' set to Utc).</summary>
        public DateTime ToDateTime()
        {
            UInt32 mjd = ToMJD() & 0xFFFF;
            int Y = (int)((mjd - 15078.2) / 365.25);
            int M = (int)((mjd - 14956.1 - (int)(Y * 365.25)) / 30.6001);
            int D = (int)(mjd - 14956 - (int)(Y * 365.25) - (int)(M * 30.6001));
            int K = (M == 14 || M == 15) ? 1 : 0;
            Y = Y + K;
            M = M - 1 - K * 12;
            int hour = (int)(((m_Time >> 20) & 0xF) * 10 + ((m_Time >> 16) & 0xF));
            int minute = (int)(((m_Time >> 12) & 0xF) * 10 + ((m_Time >> 8) & 0xF));
            int second = (int)(((m_Time >> 4) & 0xF) * 10 + (m_Time & 0xF));
            return new DateTime(1900 + Y, M, D, hour, minute, second, DateTimeKind.Utc);
        }
    }
}
