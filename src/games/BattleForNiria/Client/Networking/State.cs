/*
 * Base for connection states. Each state holds strategies keyed by their runtime type and passes
 * every operation response, event and status change to all of them. After that, responses and
 * events no strategy handled are logged as errors. Status changes also drive the moves to
 * Connected and Disconnected through the shared PhotonServer.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using games.BattleForNiria.Client.Networking;

namespace games.BattleForNiria.Client.Networking
{
    public abstract class State
    {
        #region [  Private Fields  ]
        protected PhotonServer server;
        /// <summary>
        /// Keyed by exact runtime type, so a state holds at most one strategy of each type.
        /// </summary>
        protected Dictionary<Type, Strategy> strategies = new Dictionary<Type, Strategy>();
        #endregion

        #region [  Public Properties  ]

        public abstract StateType StateType { get; }
        #endregion

        #region [  Constructors  ]
        protected State(PhotonServer photonServer)
        {
            server = photonServer;
        }
        #endregion

        #region [  Public Methods  ]

        public virtual void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
            // Every strategy sees the data even after another has set IsHandled, so the flag only
            // decides whether an error is logged afterwards. Strategies run in dictionary
            // enumeration order, not in a defined priority.
            foreach (var item in strategies.Values)
            {
                item.HandleOperationResponse(operationHandlingData);
            }

            if (!operationHandlingData.IsHandled)
            {
                UnityEngine.Debug.LogError(string.Format("Can't handle operation. Operation code {0} is not supported in current state.", operationHandlingData.OperationResponse.OperationCode));
            }
        }

        public virtual void HandleEvent(EventHandlingData eventHandlingData)
        {
            foreach (var item in strategies.Values)
            {
                item.HandleEvent(eventHandlingData);
            }

            if (!eventHandlingData.IsHandled)
            {
                UnityEngine.Debug.LogError(string.Format("Can't handle event. Event code {0} is not supported in current state.", eventHandlingData.EventData.Code));
            }
        }

        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            // Strategies are notified before the state reacts, so they see the status while this
            // state is still current.
            foreach (var item in strategies.Values)
            {
                item.OnStatusChanged(statusCode);
            }

            switch (statusCode)
            {
                case StatusCode.Connect:
                    // Connect only starts encryption; the move to Connected waits for
                    // EncryptionEstablished.
                    server.Peer.EstablishEncryption();
                    iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "Establishing encryption...");
                    break;
                case StatusCode.EncryptionEstablished:
                    iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, "Encryption established");
                    server.SetCurrentState(StateType.Connected);
                    break;

                case StatusCode.TimeoutDisconnect:
                // Every listed disconnect cause leads to the Disconnected state; other statuses
                // cause no transition here.
                case StatusCode.DisconnectByServer:
                case StatusCode.DisconnectByServerUserLimit:
                case StatusCode.DisconnectByServerLogic:
                case StatusCode.Disconnect:
                    server.SetCurrentState(StateType.Disconnected);
                    break;
                default:
                    break;
            }
        }

        public T GetStateStrategy<T>() where T : Strategy
        {
            // The lookup matches the exact type, so asking for a base class of a registered
            // strategy logs and returns null.
            if (strategies.ContainsKey(typeof(T)))
            {
                return strategies[typeof(T)] as T;
            }

            iPetLogger.Log(iPetLogger.LogTypes.PhotonServer, string.Format("Cant find necessary strategy in current state. Current state is {0}.", this.StateType));
            return null;
        }
    
            public void SetStrategies(IEnumerable<Strategy> networkingStrategies)
        {
            // Replaces the whole set. Add throws if two strategies share a runtime type.
            strategies.Clear();
            foreach (var item in networkingStrategies)
            {
                strategies.Add(item.GetType(), item);
            }
        }
        #endregion
    }
}
