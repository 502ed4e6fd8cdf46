using GarleRio.Mux.CommonTypes;
using System.Reflection;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>
    /// filter-collection is a collection of network filters. NwFilter can act as white or
    /// black lists, depending on the filter type.
    /// <para/>When in white-list mode, an input service id is allowed if it matching with an entry in the collection. If the filter collection is empty, input services are blocked.
    /// <para/>When in black-list mode, an input service id is allow if it matching with an entry in the collection. If the filter collection is empty, input services are passed.
    /// </summary>
    [DefaultMember("Item")]
    public class NwFilter : NwSelCollection
    {
        // Implementation notes: we combine WHITELIST - BLACKLIST. The default is WHITELIST.
        // This default is selected is the filter-collection is empty.
        SelectionMethod m_FilterType;

        /// <summary>The filter type</summary>
        public SelectionMethod FilterType { get { return m_FilterType; } set { m_FilterType = value; } }

        public NwFilter()
        {
            FilterType = SelectionMethod.Positive;
        }

        /// <summary>Clear the content of the filter collection</summary>
        new public void Clear()
        {
            base.Clear();
            FilterType = CommonTypes.SelectionMethod.Positive;
        }
    }
}
