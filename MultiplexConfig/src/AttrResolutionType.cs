/*
 * Describes where, inside a table or descriptor attribute, the bits of a reference sit. There is
 * one struct per kind of referenced item: service, transport stream, network, component and
 * elementary stream. Each struct pairs a selector of the matching kind with a 0-based bit offset
 * and a bit count for every id field it extracts. Each implements AttrResolutionType, so CDescr
 * can keep a mixed array of them in AttrResolutions. The structs only store values: no offset or
 * length is checked here. Being value types, they are boxed when stored in an AttrResolutionType
 * array or variable.
 */
using System;
using GarleRio.Mux.CommonTypes;

namespace MultiplexConfig
{
    /// <summary>
    /// Table/Descriptor Attribute Resolution Type.
    /// Indicates how to resolve references by
    /// extracting it from a mux-table / descriptor attribute.
    /// </summary>
    public struct SvcAttrResolutionType : AttrResolutionType
    {
        /// <summary>
        /// The service selector used to identify the service attribute.
        /// </summary>
        public GarleRio.Mux.CommonTypes.SvcSelType m_gSvcSel;
        /// <summary>
        /// The (0-based) bit offset of the first bit of
        /// the referenced Original Network ID attribute.
        /// </summary>
        public int m_OnwIdBitOffset;
        /// <summary>
        /// The number of bits of the referenced Original Network ID attribute.
        /// </summary>
        public int m_OnwIdLength;

        /// <summary>
        /// The (0-based) bit offset of the first bit of
        /// the referenced Transport stream ID attribute.
        /// </summary>
        public int m_TsIdBitOffset;
        /// <summary>
        /// The number of bits of the referenced Transport stream ID attribute.
        /// </summary>
        public int m_TsIdLength;

        /// <summary>
        /// The (0-based) bit offset of the first bit of
        /// the referenced Service ID attribute.
        /// </summary>
        public int m_SvcIdBitOffset;
        /// <summary>
        /// The number of bits of the referenced Service ID attribute.
        /// </summary>
        public int m_SvcIdLength;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gSvcSel">The service selector used to identify the service attribute.</param>
        /// <param name="iOnwIdBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced Original Network ID attribute.</param>
        /// <param name="iOnwIdLength">The number of bits of the referenced
        /// Original Network ID attribute.</param>
        /// <param name="iTsIdBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced Transport stream ID attribute.</param>
        /// <param name="iTsIdLength">The number of bits of the referenced
        /// Transport stream ID attribute.</param>
        /// <param name="iSvcIdBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced Service ID attribute.</param>
        /// <param name="iSvcIdLength">The number of bits of the referenced
        /// Service ID attribute.</param>
        public SvcAttrResolutionType(
            GarleRio.Mux.CommonTypes.SvcSelType gSvcSel,
            int iOnwIdBitOffset,
            int iOnwIdLength,
            int iTsIdBitOffset,
            int iTsIdLength,
            int iSvcIdBitOffset,
            int iSvcIdLength)
        {
            // Copy members
            m_OnwIdBitOffset = iOnwIdBitOffset;
            // An offset and a length together mark a bit range running from the offset to the
            // offset plus the length minus one. For example, offset 0 with length 16 covers bits 0
            // to 15, the first two bytes.
            m_OnwIdLength = iOnwIdLength;
            // The TS id range follows the same rule; for example, offset 16 with length 16 reads
            // bits 16 to 31.
            m_TsIdBitOffset = iTsIdBitOffset;
            // The three ranges are independent. Nothing here keeps them from overlapping or
            // requires them to be in ascending order.
            m_TsIdLength = iTsIdLength;
            // The service id range is the third one, and among these structs only this variant
            // extracts a service id.
            m_SvcIdBitOffset = iSvcIdBitOffset;
            m_SvcIdLength = iSvcIdLength;
            // A struct constructor must assign every field before it returns, so the selector is
            // set here too. All values pass through unchecked, including negative offsets and zero
            // lengths.
            m_gSvcSel = gSvcSel;
        }

        /// <summary>Copy of this resolution (a value type: boxing copies it).</summary>
        public AttrResolutionType DeepCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// Table/Descriptor Attribute Resolution Type.
    /// Indicates how to resolve references by
    /// extracting it from a mux-table / descriptor attribute.
    /// </summary>
    public struct TsAttrResolutionType : AttrResolutionType
    {
        /// <summary>
        /// The selector used to identify the transport stream.
        /// </summary>
        public GarleRio.Mux.CommonTypes.TsSelType m_gTsSel;
        /// <summary>
        /// The (0-based) bit offset of the first bit of the
        /// referenced Original Network ID attribute.
        /// </summary>
        public int m_OnwIdBitOffset;
        /// <summary>
        /// The number of bits of the referenced Original Network ID attribute.
        /// </summary>
        public int m_OnwIdLength;

        /// <summary>
        /// The (0-based) bit offset of the first bit of the
        /// referenced Transport stream ID attribute.
        /// </summary>
        public int m_TsIdBitOffset;
        /// <summary>
        /// The number of bits of the referenced Transport stream ID attribute.
        /// </summary>
        public int m_TsIdLength;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gTsSel">The selector used to identify the transport stream.</param>
        /// <param name="iOnwIdBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced Original Network ID attribute.</param>
        /// <param name="iOnwIdLength">The number of bits of the referenced
        /// Original Network ID attribute.</param>
        /// <param name="iTsIdBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced Transport stream ID attribute.</param>
        /// <param name="iTsIdLength">The number of bits of the referenced
        /// Transport stream ID attribute.</param>
        public TsAttrResolutionType(
            GarleRio.Mux.CommonTypes.TsSelType gTsSel,
            int iOnwIdBitOffset,
            int iOnwIdLength,
            int iTsIdBitOffset,
            int iTsIdLength)
        {
            // Copy members
            m_OnwIdBitOffset = iOnwIdBitOffset;
            // This has the same layout as the service variant without the service id. With a TS id
            // offset of 16 and a length of 16, the id spans bits 16 to 31, the third and fourth
            // bytes.
            m_OnwIdLength = iOnwIdLength;
            m_TsIdBitOffset = iTsIdBitOffset;
            // This is stored unchecked like the others. An offset plus a length that reaches past
            // the attribute data is not detected here.
            m_TsIdLength = iTsIdLength;
            // Every field is assigned, as a struct constructor requires; leaving one out would be
            // a compile error.
            m_gTsSel = gTsSel;
        }

        /// <summary>Copy of this resolution (a value type: boxing copies it).</summary>
        public AttrResolutionType DeepCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// Table/Descriptor Attribute Resolution Type.
    /// Indicates how to resolve references by
    /// extracting it from a mux-table / descriptor attribute.
    /// </summary>
    public struct NwAttrResolutionType : AttrResolutionType
    {
        /// <summary>
        /// The selector used to identify the network.
        /// </summary>
        public GarleRio.Mux.CommonTypes.NwSelType m_gNwSel;
        /// <summary>
        /// The (0-based) bit offset of the first bit of the
        /// referenced Network ID attribute.
        /// </summary>
        public int m_NwIdBitOffset;
        /// <summary>
        /// The number of bits of the referenced Network ID attribute.
        /// </summary>
        public int m_NwIdLength;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gNwSel">The selector used to identify the network.</param>
        /// <param name="iNwIdBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced Network ID attribute.</param>
        /// <param name="iNwIdLength">The number of bits of the referenced
        /// Network ID attribute.</param>
        public NwAttrResolutionType(
            GarleRio.Mux.CommonTypes.NwSelType gNwSel,
            int iNwIdBitOffset,
            int iNwIdLength)
        {
            // Copy members
            m_NwIdBitOffset = iNwIdBitOffset;
            // This struct holds a single range. For example, offset 8 with length 16 takes bits 8
            // to 23, a network id that starts mid-byte.
            m_NwIdLength = iNwIdLength;
            // Assigning the selector completes the fields. A default instance made without this
            // constructor has zero offsets and lengths.
            m_gNwSel = gNwSel;
        }

        /// <summary>Copy of this resolution (a value type: boxing copies it).</summary>
        public AttrResolutionType DeepCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// Table/Descriptor Attribute Resolution Type.
    /// Indicates how to resolve references by
    /// extracting it from a mux-table / descriptor attribute.
    /// </summary>
    public struct ComponentAttrResolutionType : AttrResolutionType
    {
        /// <summary>
        /// The service selector used to identify the service attribute.
        /// </summary>
        public GarleRio.Mux.CommonTypes.SvcSelType m_gSvcSel;
        /// <summary>
        /// The component selector.
        /// </summary>
        public GarleRio.Mux.CommonTypes.CompSelType m_gCompSel;
        /// <summary>
        /// The (0-based) bit offset of the first bit of the
        /// referenced Component Tag attribute.
        /// </summary>
        public int m_ComponentTagBitOffset;
        /// <summary>
        /// The number of bits of the referenced Component Tag attribute.
        /// </summary>
        public int m_ComponentTagLength;

        /// <summary>
        /// The (0-based) bit offset of the first bit of the
        /// referenced PID attribute.
        /// </summary>
        public int m_PidBitOffset;
        /// <summary>
        /// The number of bits of the referenced PID attribute.
        /// </summary>
        public int m_PidLength;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gSvcSel">The service selector used to identify the service attribute.</param>
        /// <param name="gCompSel">The component selector.</param>
        /// <param name="iComponentTagBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced Component Tag attribute.</param>
        /// <param name="iComponentTagLength">The number of bits of the referenced
        /// Component Tag attribute.</param>
        /// <param name="iPidBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced PID attribute.</param>
        /// <param name="iPidLength">The number of bits of the referenced
        /// PID attribute.</param>
        public ComponentAttrResolutionType(
            GarleRio.Mux.CommonTypes.SvcSelType gSvcSel,
            GarleRio.Mux.CommonTypes.CompSelType gCompSel,
            int iComponentTagBitOffset,
            int iComponentTagLength,
            int iPidBitOffset,
            int iPidLength)
        {
            // Copy members
            m_ComponentTagBitOffset = iComponentTagBitOffset;
            // This struct holds two independent ranges. A tag offset of 0 with length 8 takes the
            // first byte, and a PID offset of 11 with length 13 takes bits 11 to 23, the width of
            // an MPEG-2 PID.
            m_ComponentTagLength = iComponentTagLength;
            // The PID range is unrelated to the tag range; the two may sit anywhere in the
            // attribute bits.
            m_PidBitOffset = iPidBitOffset;
            m_PidLength = iPidLength;
            // Unlike the other variants, this one carries two selectors: a service selector and a
            // component selector.
            m_gSvcSel = gSvcSel;
            // The selectors are assigned last. The order of assignments has no effect, because
            // each field is written exactly once.
            m_gCompSel = gCompSel;
        }

        /// <summary>Copy of this resolution (a value type: boxing copies it).</summary>
        public AttrResolutionType DeepCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// Table/Descriptor Attribute Resolution Type.
    /// Indicates how to resolve references by
    /// extracting it from a mux-table / descriptor attribute.
    /// </summary>
    public struct ElemAttrResolutionType : AttrResolutionType
    {
        /// <summary>
        /// The PID selector.
        /// </summary>
        public GarleRio.Mux.CommonTypes.PidSelType m_gElemSel;

        /// <summary>
        /// The (0-based) bit offset of the first bit of the
        /// referenced PID attribute.
        /// </summary>
        public int m_PidBitOffset;
        /// <summary>
        /// The number of bits of the referenced PID attribute.
        /// </summary>
        public int m_PidLength;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gElemSel">The PID selector.</param>
        /// <param name="iPidBitOffset">The (0-based) bit offset of the first bit of the
        /// referenced PID attribute.</param>
        /// <param name="iPidLength">The number of bits of the referenced
        /// PID attribute.</param>
        public ElemAttrResolutionType(
            GarleRio.Mux.CommonTypes.PidSelType gElemSel,
            int iPidBitOffset,
            int iPidLength)
        {
            // Copy members
            m_PidBitOffset = iPidBitOffset;
            // Only a PID range is held. For example, offset 3 with length 13 covers bits 3 to 15,
            // the low 13 bits of a two-byte field.
            m_PidLength = iPidLength;
            // The PID selector completes the assignment of every field, which the struct
            // constructor rule requires.
            m_gElemSel = gElemSel;
        }

        /// <summary>Copy of this resolution (a value type: boxing copies it).</summary>
        public AttrResolutionType DeepCopy()
        {
            return this;
        }
    }
}
