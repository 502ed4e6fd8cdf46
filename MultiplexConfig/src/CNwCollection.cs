using System;
using System.Linq;
using System.Security.Cryptography;

using GarleRio.Mux.CommonTypes;

namespace MultiplexConfig
{
    public class CNwCollection : CItemCollection
    {
        // ******************
        // ** Constructors **
        // ******************

        // Constructor from list of CNw's
        public CNwCollection(CItemCollection gNws)
          : base(gNws)
        {
        }

        // Constructor from list of CNw's
        public CNwCollection(CNwCollection gNws)
          : base(gNws)
        {
        }

        // Empty component collection
        public CNwCollection() : base()
        {
        }

        // ***********************
        // ** Member functions  **
        // ***********************

        // Get number of NW's in class
        public int NumNws
        {
            get
            {
                return NumItems;
            }
        }


        // Returns the Nw at index index
        public CNw this[int iIdx]
        {
            get
            {
                return (CNw)GetItemAt(iIdx);
            }
        }

        // Clean collection, removing all Nw's
        public void CleanNws()
        {
            CleanItems();
        }

        // Add Collection of Nw's
        public void AddNws(CNwCollection gNws)
        {
            AddItems(gNws);
        }

        // Add Nw
        public bool AddNw(CNw gNw)
        {
            return AddItem(gNw);
        }

        // Remove Nw
        public bool RemoveNw(CNw gNw)
        {
            return RemoveItem(gNw);
        }

        // Remove Nw at Index Idx
        public void RemoveNwAt(int iIdx)
        {
            RemoveItemAt(iIdx);
        }

        // Get Nw with Nw-type
        public CNw GetNw(NwSelType gNwSel)
        {
            return (CNw)GetItemSingle(gNwSel);
        }

        // Get list of Nw's that match NwSubsetSel
        public CNwCollection GetNws(NwSubsetSelType NwSubsetSel)
        {
            ItemSubsetSelType tsSel = new ItemSubsetSelType(NwSubsetSel.SelMethod, NwSubsetSel.NwSels);
            CNwCollection gNws = new CNwCollection(GetItems(tsSel));
            GC.KeepAlive(this);
            return gNws;
        }

        // Filter Nw's that don't match NwSubsetSel
        public void FilterNws(NwSubsetSelType NwSubsetSel)
        {
            ItemSubsetSelType tsSel = new ItemSubsetSelType(NwSubsetSel.SelMethod, NwSubsetSel.NwSels);

            FilterItems(tsSel);
        }

        // Return a deepcopy of the collection.
        public CNwCollection DeepCopyNws()
        {
            CNwCollection gNws = new CNwCollection(this.DeepCopy());
            return gNws;
        }

    }
}
