/*
 * Reports a bought item and the new balance; the constructor checks the item with AssertUtils
 * before storing it.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class ItemBoughtEventArgs : ItemReceivedEventArgs
	{
		public ItemBoughtEventArgs(Item item, Money balance, DateTime timestamp)
			: base(timestamp)
		{
			AssertUtils.NotNull(item, "item");

			this.Item = item;
			this.Balance = balance;
		}

		public Money Balance { get; set; }
	}
}
