namespace games.BattleForNiria.Client.Networking
{
	/** Strategy that works when user did not log on.
	**/
	public class DisconnectedStrategy : Strategy
	{
		
		/// <summary>
		/// This strategy adds nothing to the base one, so only base handling applies while
		/// disconnected.
		/// </summary>
		public DisconnectedStrategy(PhotonServer photonServer): base(photonServer)
		{
			
		}
		
	}
}
