// Stand-in for the Soomla billing plugin (its store is not here): the store keeps the game's
// items, and every purchase answers unpaid. Nothing here raises StoreEvents.OnItemPurchased; only a
// test may raise it itself.
using System;

namespace Soomla.Store
{
	public class PurchasableVirtualItem
	{
		public readonly string Name;
		public readonly string ID;

		public PurchasableVirtualItem(string name, string id)
		{
			Name = name;
			ID = id;
		}
	}

	/// <summary>What the game sells.</summary>
	public interface IStoreAssets
	{
		PurchasableVirtualItem[] GetItems();
	}

	public static class SoomlaStore
	{
		internal static PurchasableVirtualItem[] s_Items;

		public static bool Initialized
		{
			get { return s_Items != null; }
		}

		public static void Initialize(IStoreAssets storeAssets)
		{
			s_Items = storeAssets.GetItems();
		}

		public static void RestoreTransactions()
		{
			if (StoreEvents.OnRestoreTransactionsStarted != null)
			{
				StoreEvents.OnRestoreTransactionsStarted();
			}
			UnityEngine.Debug.Log("Store: nothing to restore");
		}
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = null;
			if (SoomlaStore.s_Items != null)
			{
				item = Array.Find(SoomlaStore.s_Items, i => i.ID == itemId);
			}
			if (item == null)
			{
				throw new ArgumentException("no store item " + itemId);
			}
			UnityEngine.Debug.Log("Store: " + item.Name + " not bought (unpaid)");
		}
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action OnRestoreTransactionsStarted;
	}
}
