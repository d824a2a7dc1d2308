using ExitGames.Client.Photon;

namespace games.BattleForNiria.Client.Networking
{
    /// <summary>
    /// Base strategy class. Provides public method for handling Photon events and operation responses.
    /// </summary>
    public abstract class Strategy
    {
        #region Fields

        /// <summary>
        /// Connection shared with the other strategies; derived classes send their operations
        /// through it.
        /// </summary>
        protected PhotonServer server;

        #endregion .Fields

        /// <summary>
        /// The base class keeps the connection only; every handler is a no-op until a derived class
        /// overrides it.
        /// </summary>
        protected Strategy(PhotonServer photonServer)
        {
            server = photonServer;
        }

        #region Virtual methods

        /// <summary>
        /// Handles Photon operation response.
        /// </summary>
        public virtual void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
        }

        /// <summary>
        /// Handles Photon event.
        /// </summary>
        public virtual void HandleEvent(EventHandlingData eventHandlingData)
        {
        }

        /// <summary>
        /// Called when Photon status is changed.
        /// </summary>
        public virtual void OnStatusChanged(StatusCode statusCode)
        {

        }

        #endregion
    }
}
