/*
 * Describes one input transport stream, keyed by its logical id, along with its capture,
 * time-offset, time-correction and table-property settings, which TsInCollection.Add and Set
 * create through the internal constructor. AreEqual compares by that id alone and accepts either a
 * bare LogTsIdType or another TsIn, so an id is enough to find or remove an entry.
 */
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Class that represents an input TS</summary>
    public class TsIn : MarshalByRefObject, CollectionItemType
    {
        LogTsIdType m_LogTsId;
        TsInPars m_InPars;
        TsTimeOffset m_TimeOffset;
        TsTimeCorrection m_TimeCorrection;
        TablePropertiesCollection m_TableProps;


        /// <summary>Return the (internal) logical id of the TS</summary>
        public LogTsIdType LogTsId { get { return m_LogTsId; } private set { m_LogTsId = value; } }

        #region Methods implementing the CollectionItemType interface

        /// <inheritdoc/>
        public virtual bool AreEqual(object item)
        {
            // Null never matches; it is checked first because calling GetType on null would throw.
            if (item == null)
                return false;

            // The type check is exact, so an instance of a class derived from TsIn, or of any
            // other type, falls through to false.
            if (item.GetType() == typeof(LogTsIdType))
            {
                LogTsIdType logTsId = (LogTsIdType)item;
                return (LogTsId == logTsId);
            }
            else if (item.GetType() == typeof(TsIn))
            {
                LogTsIdType logTsId = ((TsIn)item).LogTsId;
                return (LogTsId == logTsId);
            }
            return false;
        }
        #endregion

        #region Public properties
        /// <summary>Input stream capture parameters</summary>
        public TsInPars InPars { get { return m_InPars; } private set { m_InPars = value; } }

        /// <summary>Time-stamp offsetting parameters</summary>
        public TsTimeOffset TimeOffset { get { return m_TimeOffset; } private set { m_TimeOffset = value; } }

        /// <summary>Adaptive time-stamping parameters</summary>
        public TsTimeCorrection TimeCorrection { get { return m_TimeCorrection; } private set { m_TimeCorrection = value; } }

        /// <summary>Collection of table properties to be applied to the input TS</summary>
        public TablePropertiesCollection TableProperties { get { return m_TableProps; } private set { m_TableProps = value; } }
        #endregion

        /// <summary>
        /// Being internal, instances come only from this assembly, for example from TsInCollection;
        /// each gets its own new settings objects rather than sharing them.
        /// </summary>
        internal TsIn(LogTsIdType logTsId)
        {
            LogTsId = logTsId;
            InPars = new TsInPars();
            TimeOffset = new TsTimeOffset();
            TimeCorrection = new TsTimeCorrection();
            TableProperties = new TablePropertiesCollection();
        }
    }
}
