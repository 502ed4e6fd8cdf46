namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Base of all item selection types</summary>
    public interface ItemSelType
    {
    }

    /// <summary>Transport stream selection type</summary>
    public interface TsSelType : ItemSelType
    {
    }

    /// <summary>Network selection type</summary>
    public interface NwSelType : ItemSelType
    {
    }

    /// <summary>CA component (ECM/EMM) selection type</summary>
    public interface CaCompSelType : ItemSelType
    {
    }

    /// <summary>Descriptor selection type</summary>
    public interface DescrSelType : ItemSelType
    {
    }

    /// <summary>Event selection type</summary>
    public interface EventSelType : ItemSelType
    {
    }

    /// <summary>Bouquet selection type</summary>
    public interface BouquetSelType : ItemSelType
    {
    }

    /// <summary>Comparison of selectors, whatever struct stands behind the interface</summary>
    public static class ItemSel
    {
        /// <summary>Compare equality</summary>
        /// <param name="itemSel">This selector</param>
        /// <param name="item">Other selector</param>
        /// <returns>True when both selectors select the same items</returns>
        public static bool AreEqual(this ItemSelType itemSel, object item)
        {
            return itemSel != null && itemSel.Equals(item);
        }
    }
}
