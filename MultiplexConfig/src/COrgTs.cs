/*
 * Holds a transport stream's three identifiers as they were originally parsed: original network
 * id, transport stream id and logical transport stream id. It also holds an optional reassigned
 * value for each of them. The constructor sets the originals and marks every new id Undefined.
 * Setters then let a caller reassign any id on its own. The Assigned… properties resolve each id
 * separately, returning the new value when one was set and the original otherwise, so readers
 * never test for Undefined themselves. CBouquet and CNw derive from this class and read and copy
 * its protected fields directly.
 */
#region Imports
using GarleRio.Mux.CommonTypes;
#endregion

namespace MultiplexConfig
{  
public partial class COrgTs
{
    #region Data members
    /// <summary>
    /// These are the originally parsed ids. Public setters can write them, so they are not fixed
    /// after construction.
    /// </summary>
    protected internal LogTsIdType m_LogTsId;
    protected internal NwIdType m_OnwId;
    protected internal TsIdType m_TsId;
    #endregion

    #region New ID members
    /// <summary>
    /// These are the reassigned ids. Undefined means no reassignment, and the Assigned… properties
    /// use that to fall back to the originals.
    /// </summary>
    protected internal LogTsIdType m_NewLogTsId;
    protected internal NwIdType m_NewOnwId;
    protected internal TsIdType m_NewTsId;
    #endregion

    #region PUBLIC INTERFACE
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="OnwId">Original network id.</param>
    /// <param name="TsId">Original transport stream id.</param>
    /// <param name="LogTsId">Original logical transport stream id.</param>
    public COrgTs(NwIdType OnwId, TsIdType TsId, LogTsIdType LogTsId)
    {
        // Create the original id's as requested.
        m_LogTsId = LogTsId;
        m_OnwId = OnwId;
        m_TsId = TsId;
        // Initialize the new ids to 'undefined'.
        m_NewLogTsId = LogTsIdType.Undefined;
        // Because these start as Undefined, every Assigned… property returns the original id until
        // a new one is set.
        m_NewOnwId = NwIdType.Undefined;
        m_NewTsId = TsIdType.Undefined;
    }

    /// <summary>
    /// Original original network id.
    /// </summary>
    /// <value>
    /// The originally parsed network id.
    /// </value>
    public NwIdType OnwId
    {
        get
        {
            return m_OnwId;
        }
        set
        {
            m_OnwId = value;
        }
    }
    /// <summary>
    /// Original transport stream id.
    /// </summary>
    /// <value>
    /// The originally parsed transport stream id.
    /// </value>
    public TsIdType TsId
    {
        get
        {
            return m_TsId;
        }
        set
        {
            m_TsId = value;
        }
    }
    /// <summary>
    /// Original logical transport stream id.
    /// </summary>
    /// <value>
    /// The originally parsed logical transport stream id.
    /// </value>
    public LogTsIdType LogTsId
    {
        get
        {
            return m_LogTsId;
        }
        set
        {
            m_LogTsId = value;
        }
    }

    /// <summary>
    /// New (re-assigned) network id.
    /// </summary>
    /// <value>
    /// The new (re-assigned) network id. OnwId::UNDEFINED if no new id assigned yet.
    /// </value>
    public NwIdType NewOnwId
    {
        get
        {
            return m_NewOnwId;
        }
        set
        {
            m_NewOnwId = value;
        }
    }
    /// <summary>
    /// New (re-assigned) transport stream id.
    /// </summary>
    /// <value>
    /// The new (re-assigned) transport stream id. TsId::Undefined if no new id assigned yet.
    /// </value>
    public TsIdType NewTsId
    {
        get
        {
            return m_NewTsId;
        }
        set
        {
            m_NewTsId = value;
        }
    }
    /// <summary>
    /// New (re-assigned) logical transport stream id.
    /// </summary>
    /// <value>
    /// The new (re-assigned) logical transport stream id. NewLogTsId::LOGTSID_UNDEFINED if no new id assigned yet.
    /// </value>
    public LogTsIdType NewLogTsId
    {
        get
        {
            return m_NewLogTsId;
        }
        set
        {
            m_NewLogTsId = value;
        }
    }
    /// <summary>
    /// The (re)-assigned network id.
    /// </summary>
    /// <value>
    /// If a new id assigned (NewOnwId != NwIdType::UNDEFINED) this is the new id, otherwise the
    /// original parsed id.
    /// </value>
    public NwIdType AssignedOnwId
    {
        get
        {
            // Example: with an original OnwId of 1 and NewOnwId set to 5, this returns 5. Setting
            // NewOnwId back to Undefined makes it return 1 again.
            if (m_NewOnwId.IsUndefined == false)
                return m_NewOnwId;
            else
                return m_OnwId;
        }
    }
    /// <summary>
    /// The (re)-assigned transport stream id.
    /// </summary>
    /// <value>
    /// If a new id assigned (NewTsId != TsIdType::Undefined) this is the new id, otherwise the
    /// original parsed id.
    /// </value>
    public TsIdType AssignedTsId
    {
        get
        {
            // This uses the same fallback as AssignedOnwId. It depends only on whether NewTsId is
            // Undefined, whatever the other two new ids hold.
            if (m_NewTsId.IsUndefined == false)
                return m_NewTsId;
            else
                return m_TsId;
        }
    }
    /// <summary>
    /// The (re)-assigned logical transport stream id.
    /// </summary>
    /// <value>
    /// If a new id assigned (NewLogTsId != LogTsIdType::Undefined) this is the new id, otherwise the
    /// original parsed id.
    /// </value>
    public LogTsIdType AssignedLogTsId
    {
        get
        {
            // This id is also resolved on its own, so a stream can carry a reassigned logical id
            // while keeping its original network and stream ids.
            if (m_NewLogTsId.IsUndefined == false)
                return m_NewLogTsId;
            else
                return m_LogTsId;
        }
    }
    #endregion
}
}
