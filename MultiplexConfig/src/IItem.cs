using System;
using GarleRio.Mux.CommonTypes;

namespace MultiplexConfig
{
    //! Interface of the items that CItemCollection holds
    public interface IItem
    {
        //! Create a deep copy of the item
        IItem DeepCopy();
        //! True when the ids of both items are equal
        bool IdsAreEqual(IItem gItem);
        //! Order of both items (negative, 0 or positive)
        int Compare(IItem gItem);
        //! True when the item matches the selector
        bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel);
        //! True when the item matches one of the selectors
        bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels);
    }

    /// <summary>
    /// Table/Descriptor Attribute Resolution Type: how to resolve a reference from a
    /// mux-table / descriptor attribute.
    /// </summary>
    public interface AttrResolutionType
    {
        //! Create a copy of the resolution
        AttrResolutionType DeepCopy();
    }
}
