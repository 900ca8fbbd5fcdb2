// Stand-in for the Soomla billing plugin (its store is not here): the store keeps the game's
// items, and every purchase answers unpaid. Nothing here raises StoreEvents.OnItemPurchased; only a
// test may raise it itself.
using System;

namespace Soomla
{
	public class SoomlaEntity<T>
	{
		public string Name;
		private string m_ID;

		public SoomlaEntity(string name, string id)
		{
			Name = name;
			m_ID = id;
		}

		public string ID
		{
			get { return m_ID; }
		}
	}
}

namespace Soomla.Store
{
	public class VirtualItem : SoomlaEntity<VirtualItem>
	{
		public VirtualItem(string name, string id) : base(name, id)
		{
		}
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchasableVirtualItem(string name, string id) : base(name, id)
		{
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

		public static bool Initialize(IStoreAssets storeAssets)
		{
			s_Items = storeAssets.GetItems();
			return true;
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
