/*
 * Part of RoTsInfo: it records output-TS status, compares transport stream descriptions
 * structurally, and returns contents and rates fetched through m_RoTsInfo. The description
 * comparison runs top-down: TS ids, names and PID lists first, then each service by position, then
 * each component of each service by position. It stops at the first difference. The same services
 * listed in another order therefore compare unequal. The two getters unbox the boxed result of the
 * inner lookup and throw MuxGeneralException when that lookup gives null.
 */
using System;

using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.TsInfoItf;

namespace RmxRemotingTsInfo
{
    public partial class RoTsInfo
    {
        /// <summary>
        /// Set status of an output transport stream
        /// </summary>
        public void SetTsOutStatus(LogTsIdType logTsId, bool muxOverflow)
        {
            // The overflow flag is wrapped in a TsOutStatusType and recorded for the given logical
            // TS id.
            SetTsStatus(logTsId, new TsOutStatusType(muxOverflow));
        }


        /// <summary>
        /// Compare two transport stream descriptions, field by field
        /// </summary>
        private static bool AreEqual(TsDescriptionType ts1, TsDescriptionType ts2)
        {
            // Scalar ids and arrays are checked before the loop; matching the service counts here
            // keeps the indexed loop below from reading past ts2.Svcs.
            if (ts1.NwId != ts2.NwId || ts1.OnwId != ts2.OnwId || ts1.TsId != ts2.TsId
                || !AreEqual(ts1.NwName, ts2.NwName) || !AreEqual(ts1.Emms, ts2.Emms)
                || !AreEqual(ts1.UnrefPids, ts2.UnrefPids) || ts1.Svcs.Length != ts2.Svcs.Length)
                return false;

            // Both descriptions must have non-null Svcs arrays, and each service non-null Comps;
            // services are paired by index, not by SvcId.
            for (int svcIdx = 0; svcIdx < ts1.Svcs.Length; svcIdx++)
            {
                SvcDescriptionType svc1 = ts1.Svcs[svcIdx];
                SvcDescriptionType svc2 = ts2.Svcs[svcIdx];
                if (svc1.SvcId != svc2.SvcId || svc1.SvcType != svc2.SvcType
                    || svc1.PmtPid != svc2.PmtPid || svc1.PcrPid != svc2.PcrPid
                    || !AreEqual(svc1.SvcProvider, svc2.SvcProvider) || !AreEqual(svc1.SvcName, svc2.SvcName)
                    || svc1.SdtEitSchedFlag != svc2.SdtEitSchedFlag || svc1.SdtEitPfFlag != svc2.SdtEitPfFlag
                    || svc1.SdtRunningStatus != svc2.SdtRunningStatus || svc1.SdtFreeCaMode != svc2.SdtFreeCaMode
                    || !AreEqual(svc1.Ecms, svc2.Ecms) || svc1.Comps.Length != svc2.Comps.Length)
                    return false;

                // The component counts already matched above, so svc2.Comps[idx] is always in
                // range.
                for (int idx = 0; idx < svc1.Comps.Length; idx++)
                {
                    CompDescriptionType comp1 = svc1.Comps[idx];
                    CompDescriptionType comp2 = svc2.Comps[idx];
                    if (comp1.Pid != comp2.Pid || comp1.CompTag != comp2.CompTag
                        || comp1.StreamType != comp2.StreamType || comp1.DataBcId != comp2.DataBcId
                        || !AreEqual(comp1.Languages, comp2.Languages) || !AreEqual(comp1.SubtLanguages, comp2.SubtLanguages)
                        || !AreEqual(comp1.TxtLanguages, comp2.TxtLanguages) || !AreEqual(comp1.Ecms, comp2.Ecms))
                        return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Compare two arrays, element by element
        /// </summary>
        private static bool AreEqual<T>(T[] items1, T[] items2)
        {
            // Both arrays must be non-null. Elements are compared with Equals, so every element of
            // items1 must be non-null; a null element in items2 just compares unequal.
            if (items1.Length != items2.Length)
                return false;
            for (int idx = 0; idx < items1.Length; idx++)
            {
                // The order of elements matters: {1,2} and {2,1} are unequal.
                if (!items1[idx].Equals(items2[idx]))
                    return false;
            }
            return true;
        }


        #region Rest of ITsInfo implemented through this class

        /// <summary>
        /// Get transport stream contents
        /// </summary>
        ///
        /// <exception cref="MuxGeneralException">Transport stream or its contents not found</exception>
        ///
        /// <remarks>
        /// The function returns a deep copy of the internally maintained structure.
        /// </remarks>
        public virtual TsDescriptionType GetTsContents(LogTsIdType logTsId)
        {
            // The inner lookup returns a boxed value, or null when the TS or its contents are
            // unknown.
            ValueType tmpTs = m_RoTsInfo.IntGetTsContents(logTsId);

            if (tmpTs == null)
            {
                throw new MuxGeneralException("Transport stream contents not found");
            }

            // KeepAlive keeps this wrapper reachable until the inner call has returned.
            GC.KeepAlive(this);
            // An unboxing cast; it throws InvalidCastException if the boxed value is of any other
            // type.
            return (TsDescriptionType)tmpTs;
        }


        /// <summary>
        /// Get transport stream rates
        /// </summary>
        ///
        /// <exception cref="MuxGeneralException">Transport stream or its rates not found</exception>
        ///
        /// <remarks>
        /// The function returns a deep copy of the internally maintained structure.
        /// </remarks>
        public virtual TsRatesType GetTsRates(LogTsIdType logTsId)
        {
            // Same pattern as GetTsContents: boxed result, null meaning not found.
            ValueType tmpRates = m_RoTsInfo.IntGetTsRates(logTsId);

            if (tmpRates == null)
            {
                throw new MuxGeneralException("Transport stream rates not found");
            }

            GC.KeepAlive(this);
            // An unboxing cast to TsRatesType.
            return (TsRatesType)tmpRates;
        }

        #endregion // Rest of ITsInfo implemented through this class
    }
}
