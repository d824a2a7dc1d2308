/*
 * Immutable pair of the states after and before a transition, carried by a state-change event.
 */
using System;
using games.BattleForNiria.Client.Networking;

namespace games.BattleForNiria.Client.Networking
{
    public class StateChangedEventArgs : EventArgs
    {
        #region [  Private Fields  ]
        private State currentState;
        private State priveousState;
        #endregion

        #region [  Public Properties  ]
        public State CurrentState
        {
            get { return currentState; }
        }

        public State PriveousState
        {
            get { return priveousState; }
        }
        #endregion

        #region [  Constructors  ]
        /// <summary>
        /// The new state comes first and the old one second; both have type State, so swapped
        /// arguments still compile.
        /// </summary>
        public StateChangedEventArgs(State currentState, State priveousState)
        {
            this.currentState = currentState;
            this.priveousState = priveousState;
        }
        #endregion
    
    
    }
}
