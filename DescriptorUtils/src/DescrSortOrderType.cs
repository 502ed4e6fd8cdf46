using System;
using GarleRio.Mux.CommonTypes;

namespace DescriptorUtils
{
    /// <summary>
    /// Sort order of the descriptors of one tag scope and private data specifier:
    /// the descriptors with these tags come first, in this order.
    /// </summary>
    [Serializable]
    public struct DescrSortOrderType
    {
        public DescrTagScope m_DescrTagScope;
        public PrivDataSpecifierType m_PrivDataSpecifier;
        public DescrTagType[] m_gTags;

        public DescrSortOrderType(DescrTagScope descrTagScope, PrivDataSpecifierType privDataSpecifier, DescrTagType[] gTags)
        {
            m_DescrTagScope = descrTagScope;
            m_PrivDataSpecifier = privDataSpecifier;
            m_gTags = gTags;
        }
    }
}
