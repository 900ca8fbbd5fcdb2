namespace Soomla.Store.Example
{
    /// <summary>
    /// What the game sells. ShopManager.OnItemPurchased matches the bought item's Name, so the
    /// names here must stay as they are.
    /// </summary>
    public class StoreItems : IStoreAssets
    {
        public static PurchasableVirtualItem PRO_UPGRADE = new PurchasableVirtualItem("Pro_Upgrade", "pro_upgrade");
        public static PurchasableVirtualItem SUPER_PACK = new PurchasableVirtualItem("Super_Coin_Pack", "super_coin_pack");
        public static PurchasableVirtualItem MEGA_PACK = new PurchasableVirtualItem("Mega_Coin_Pack", "mega_coin_pack");
        public static PurchasableVirtualItem ULTRA_PACK = new PurchasableVirtualItem("Ultra_Coin_Pack", "ultra_coin_pack");
        public static PurchasableVirtualItem TERA_PACK = new PurchasableVirtualItem("Tera_Coin_Pack", "tera_coin_pack");

        public PurchasableVirtualItem[] GetItems()
        {
            return new PurchasableVirtualItem[] { PRO_UPGRADE, SUPER_PACK, MEGA_PACK, ULTRA_PACK, TERA_PACK };
        }
    }
}
