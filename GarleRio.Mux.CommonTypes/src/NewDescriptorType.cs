/*
 * Holds one descriptor to add to a loop as a serializable value, keeping its identifying tag data,
 * placement mode, raw bytes and attribute resolutions together.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    // A descriptor to add to a loop, as the configuration gives it to the table assembly and adaptation
    [Serializable]
    public struct NewDescriptorType
    {
        public DescrTagType m_DescrTag;
        public PrivDataSpecifierType m_PrivDataSpecifier;
        public DescrTagScope m_TagScope;
        public DescrInsertMode m_InsertMode;
        public byte[] m_gDescrData;
        public MultiplexConfig.AttrResolutionType[] m_gAttrResolutions;

        /// <summary>
        /// Both arrays are stored by reference, not copied, so later changes to the caller's arrays
        /// show through this struct's fields.
        /// </summary>
        public NewDescriptorType(DescrTagType DescrTag, PrivDataSpecifierType PrivDataSpecifier, DescrTagScope TagScope,
                                 DescrInsertMode InsertMode, byte[] gDescrData, MultiplexConfig.AttrResolutionType[] gAttrResolutions)
        {
            m_DescrTag = DescrTag;
            m_PrivDataSpecifier = PrivDataSpecifier;
            m_TagScope = TagScope;
            m_InsertMode = InsertMode;
            m_gDescrData = gDescrData;
            m_gAttrResolutions = gAttrResolutions;
        }
    }
}
