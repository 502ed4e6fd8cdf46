using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>This class describes a repackaging operation of a descriptor</summary>
    [Serializable]
    public struct DescrType : CollectionItemType
    {
        DescrTagType m_DescrTag;
        DescrTagScope m_DescrTagScope;
        PrivDataSpecifierType m_PrivDataSpecifier;
        DescrInsertMode m_DescrInsertMode;
        byte[] m_DescrData;
        AttrResolutionType[] m_AttrResolutions;

        /// <summary>Tag of descriptor to be repackaged or inserted</summary>
        public DescrTagType DescrTag { get { return m_DescrTag; } private set { m_DescrTag = value; } }

        /// <summary>Descriptor tag scope. A value of zero means the tag refers to a MPEG-2 tag. A non-zero value is a value based on private data.</summary>
        public DescrTagScope TagScope { get { return m_DescrTagScope; } private set { m_DescrTagScope = value; } }

        /// <summary>For private descriptors tags, this parameter specifies the private data specifier. For non-private data tags this value is meaningless.</summary>
        public PrivDataSpecifierType PrivDataSpecifier { get { return m_PrivDataSpecifier; } private set { m_PrivDataSpecifier = value;} }

        /// <summary>The insertion mode used for this descriptor.</summary>
        public DescrInsertMode InsertMode { get { return m_DescrInsertMode; } private set { m_DescrInsertMode = value; } }

        /// <summary>Descriptor replacement data (including/NOT including tag). Each operation has the potential of providing a replacement for the descriptor being filtered.</summary>
        public byte[] DescrData { get { return m_DescrData; } private set { m_DescrData = value; } }

        /// <summary>Describe the locations in the descriptor-value that needed to resolved from a component attribute</summary>
        public AttrResolutionType[] AttrResolutions { get { return m_AttrResolutions; } private set { m_AttrResolutions = value; } }

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="tag">Descriptor tag</param>
        /// <param name="scope">Descriptor tag scope</param>
        /// <param name="pds">Private data specifier</param>
        /// <param name="insertMode">Insertion mode</param>
        /// <param name="descrData">Descriptor data</param>
        /// <param name="attrResolutions">Array that contains indications where to resolve component attributes</param>
        public DescrType(DescrTagType tag, DescrTagScope scope, PrivDataSpecifierType pds, DescrInsertMode insertMode, byte[] descrData, AttrResolutionType[] attrResolutions)
        {
            m_DescrTag = tag;
            m_DescrTagScope = scope;
            m_PrivDataSpecifier = pds;
            m_DescrInsertMode = insertMode;
            m_DescrData = descrData;
            m_AttrResolutions = attrResolutions;
        }

        /// <summary>
        ///  General constructor not making use of attribute resolutions
        /// </summary>
        /// <param name="tag">Descriptor tag</param>
        /// <param name="scope">Descriptor tag scope</param>
        /// <param name="pds">Private data specifier</param>
        /// <param name="insertMode">Insertion mode</param>
        /// <param name="descrData">Descriptor data</param>
        public DescrType(DescrTagType tag, DescrTagScope scope, PrivDataSpecifierType pds, DescrInsertMode insertMode, byte[] descrData)
        {
            m_DescrTag = tag;
            m_DescrTagScope = scope;
            m_PrivDataSpecifier = pds;
            m_DescrInsertMode = insertMode;
            m_DescrData = descrData;
            m_AttrResolutions = null;
        }

        #region Methods implementing the CollectionItemType interface
        /// <inheritdoc/>
        public bool AreEqual(object item)
        {
            // Doesn't make sense at the moment, again objects are value-based, this means
            // that comparing byte arrays on a by-byte basis will be needed.
            return false;
        }
        #endregion
    }
}
