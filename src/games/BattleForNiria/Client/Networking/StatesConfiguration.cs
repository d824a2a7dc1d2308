/*
 * Builds the fixed state machine for one PhotonServer. Initialize creates one instance of each of
 * the four states and twelve strategies, then gives each strategy to exactly one state. The same
 * strategy objects sit in both the global map and their state's map, so data such as the last
 * login request persists across state switches. The Get methods find states by type or by
 * StateType, and strategies by type whatever the current state is.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using games.BattleForNiria.Client.Networking;

namespace games.BattleForNiria.Client.Networking
{
    public class StatesConfiguration
    {
        #region [  Private Fields  ]
        private PhotonServer server;
        private Dictionary<Type, Strategy> strategies = new Dictionary<Type, Strategy>();
        /// <summary>
        /// Keyed by runtime type; GetState(StateType) scans the values instead.
        /// </summary>
        private Dictionary<Type, State> states = new Dictionary<Type, State>();
        #endregion

        #region [  Constructors  ]

        public StatesConfiguration(PhotonServer photonServer)
        {
            this.server = photonServer;
            Initialize();
        }
        #endregion

        #region [  Private Methods  ]
        private void Initialize()
        {
            AuthenticatedState authenticated = new AuthenticatedState(server);
            ConnectedState connected = new ConnectedState(server);
            DisconnectedState disconnected = new DisconnectedState(server);
            SynchronizedState synhronized = new SynchronizedState(server);

            states.Add(authenticated.GetType(), authenticated);
            states.Add(connected.GetType(), connected);
            states.Add(disconnected.GetType(), disconnected);
            states.Add(synhronized.GetType(), synhronized);

            UnauthorisedStrategy unathorized = new UnauthorisedStrategy(server);
            ProfileSetupStrategy profileSetup = new ProfileSetupStrategy(server);
            AuthenticationStrategy authentication = new AuthenticationStrategy(server);
            DisconnectedStrategy disconnections = new DisconnectedStrategy(server);
            CommonAuthorisedStrategy commonAuthorised = new CommonAuthorisedStrategy(server);
            ChatStrategy chat = new ChatStrategy(server);
            SynchronizationStrategy sync = new SynchronizationStrategy(server);
            BattleStrategy battle = new BattleStrategy(server);
            LabStrategy lab = new LabStrategy(server);
            ShopStrategy shop = new ShopStrategy(server);
            PetUpdateStrategy petUpdate = new PetUpdateStrategy(server);
            TrainingStrategy training = new TrainingStrategy(server);

            strategies.Add(unathorized.GetType(), unathorized);
            strategies.Add(profileSetup.GetType(), profileSetup);
            strategies.Add(authentication.GetType(), authentication);
            strategies.Add(disconnections.GetType(), disconnections);
            strategies.Add(commonAuthorised.GetType(), commonAuthorised);
            strategies.Add(chat.GetType(), chat);
            strategies.Add(sync.GetType(), sync);
            strategies.Add(battle.GetType(), battle);
            strategies.Add(lab.GetType(), lab);
            strategies.Add(shop.GetType(), shop);
            strategies.Add(petUpdate.GetType(), petUpdate);
            strategies.Add(training.GetType(), training);

            // Because each strategy belongs to one state, after a switch only that state's
            // strategies receive traffic. For example, BattleStrategy sees responses only while
            // the Synchronized state is current.
            disconnected.SetStrategies(new Strategy[] { disconnections });
            connected.SetStrategies(new Strategy[] { unathorized, authentication });
            authenticated.SetStrategies(new Strategy[] { profileSetup, sync });
            synhronized.SetStrategies(new Strategy[] { commonAuthorised, chat, battle, lab, shop, petUpdate, training });
        }
        #endregion

        #region [  Public Methods  ]

        /// <summary>
        /// Exact type match; if T is not one of the four registered state classes, an error is
        /// logged and null returned.
        /// </summary>
        public T GetState<T>() where T : State
        {
            if (states.ContainsKey(typeof(T)))
            {
                return states[typeof(T)] as T;
            }

            Debug.LogError("This state is not supported.");
            return null;
        }

        public State GetState(StateType stateType)
        {
            // Returns the first state whose StateType matches; an unmatched value logs an error
            // and returns null.
            foreach (var item in states.Values)
            {
                if (item.StateType == stateType)
                {
                    return item;
                }
            }
            Debug.LogError("This state is not supported.");
            return null;
        }

        /// <summary>
        /// Returns the shared instance even when its state is not current.
        /// </summary>
        public T GetStrategy<T>() where T : Strategy
        {
            if (strategies.ContainsKey(typeof(T)))
            {
                return strategies[typeof(T)] as T;
            }

            Debug.LogError("This strategy is not supported.");
            return null;
        }
        #endregion
    }
}
