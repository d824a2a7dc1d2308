/*
 * Base for strategies used after login. It treats return code 1 as an operation that is not
 * supported in the current state. Its send overloads forward to the server only while the current
 * state is Authenticated or Synchronized and drop the call otherwise.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace games.BattleForNiria.Client.Networking
{
    public class AuthorisedStrategy : Strategy
    {
        #region [  Constructors  ]

        public AuthorisedStrategy(PhotonServer server) : base(server) { }
        #endregion

        #region [  Public Events  ]
        /// <summary>
        /// The event is static, so one subscription covers every authorised strategy instance. It
        /// is raised through the virtual OnOperationNotSupported, which subclasses may override.
        /// </summary>
        public static event EventHandler<EventArgs> OperationNotSupported;
        #endregion

        #region [  Public Methods  ]

        public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
            // Base handling runs first. Return code 1 is then treated as not supported for any
            // operation code and marked handled, so State does not also log it as unhandled.
            base.HandleOperationResponse(operationHandlingData);
            if (operationHandlingData.OperationResponse.ReturnCode == 1)
            {
                OnOperationNotSupported(EventArgs.Empty);

                operationHandlingData.IsHandled = true;
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Operation {0} is not supported in current state. Strategy: {1}.", operationHandlingData.OperationResponse.OperationCode, this.GetType().Name);
            }
        }

        public void SendCustomOperation(byte operationCode)
        {
            // Outside those two states the request is dropped without logging or any error to the
            // caller.
            if (server.CurrentState.StateType == StateType.Authenticated || server.CurrentState.StateType == StateType.Synchronized)
            {
                server.SendCustomOperation(operationCode);
            }
        }

        public void SendCustomOperation(byte operationCode, Dictionary<byte, object> requests)
        {
            // Defaults to sending unencrypted.
            SendCustomOperation(operationCode, requests, false);
        }

        public void SendCustomOperation(byte operationCode, Dictionary<byte, object> requests, bool encrypt)
        {
            if (server.CurrentState.StateType == StateType.Authenticated || server.CurrentState.StateType == StateType.Synchronized)
            {
                server.SendCustomOperation(operationCode, requests, encrypt);
            }
        }

        public void SendCustomOperation(byte operationCode, byte dataContractsCode, object requestDto)
        {
            if (server.CurrentState.StateType == StateType.Authenticated || server.CurrentState.StateType == StateType.Synchronized)
            {
                server.SendCustomOperation(operationCode, dataContractsCode, requestDto);
            }
        }
        #endregion


        #region [  Private - Virtual  ]
        protected virtual void OnOperationNotSupported(EventArgs e)
        {
            if (OperationNotSupported != null)
            {
                OperationNotSupported(this, e);
            }
        }
        #endregion
    }
}
