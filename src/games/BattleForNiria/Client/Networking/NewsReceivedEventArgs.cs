/*
 * Passes a list of news entries, checked for null with AssertUtils before it is stored.
 */
using System;
using System.Collections.Generic;
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
	public class NewsReceivedEventArgs : EventArgs
	{
		public NewsReceivedEventArgs(IList<NewsData> news)
		{
			AssertUtils.NotNull(news, "news");

			News = news;
		}

		public IList<NewsData> News { get; private set; }
	}
}
