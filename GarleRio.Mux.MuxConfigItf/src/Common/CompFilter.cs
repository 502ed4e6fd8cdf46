using System.Reflection;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>
    /// CompFilter is a collection of component filters. CompFilter can act as white or
    /// black lists, depending on the filter type.
    /// </summary>
    [DefaultMember("Item")]
    public class CompFilter : CompSelCollection
    {
        CommonTypes.SelectionMethod m_FilterType;

        /// <summary>The filter type</summary>
        public CommonTypes.SelectionMethod FilterType { get { return m_FilterType; } set { m_FilterType = value; } }

        public CompFilter()
        {
            FilterType = CommonTypes.SelectionMethod.Positive;
        }

        /// <summary>Clear the content of the collection</summary>
        new public void Clear()
        {
            base.Clear();
            FilterType = CommonTypes.SelectionMethod.Positive;
        }
    }
}
