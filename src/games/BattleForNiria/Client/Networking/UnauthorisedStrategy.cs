/*
 * Loads or checks client configuration before the player is authorised. LoadConfigs and
 * SyncConfigs both send SyncClientConfigs with the client version and locale, and SyncConfigs also
 * sends the configuration version the client already holds. The response handler turns three
 * return codes into static events. Zipped content is unzipped as UTF-8 and raised with its version
 * through ConfigsContentLoaded, while ConfigsContentActual and InvalidClientVersion are raised
 * with empty arguments, the latter also logged.
 */
using System;
using System.Collections.Generic;
using Games.BattleForNiria.Common.DataContracts;
using Games.BattleForNiria.Common;
using System.Text;

namespace games.BattleForNiria.Client.Networking
{
    /// <summary>
    /// Strategy for pre-authorisation operations. Handles SyncClientConfigs operation responses.
    /// </summary>
    public class UnauthorisedStrategy : Strategy
    {
        public static event EventHandler<ConfigsContentLoadedEventArgs> ConfigsContentLoaded;

        public static event EventHandler<EventArgs> ConfigsContentActual;

        public static event EventHandler<EventArgs> InvalidClientVersion;

        public UnauthorisedStrategy(PhotonServer server)
            : base(server)
        {
        }
        
        #region Overriden methods

        public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
            base.HandleOperationResponse(operationHandlingData);
            // Only SyncClientConfigs is recognised; other codes keep the base strategy's outcome.
            switch (operationHandlingData.OperationResponse.OperationCode)
            {
                case OperationCode.SyncClientConfigs:
                    HandleSyncClientConfigsResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
            }
        }

        #endregion

        public void LoadConfigs(string locale)
        {
            AssertUtils.NotEmpty(locale, "locale");
            // Unlike SyncConfigs, no configuration version is sent, so this request carries only
            // the client version and locale.
            server.SendCustomOperation(OperationCode.SyncClientConfigs, new Dictionary<byte, object>
            {
                { ParameterCode.ClientVersion, Game.ClientVersion }, 
                { ParameterCode.Locale, locale } 
            }, false);
        }

        public void SyncConfigs(string configsVersion, string locale)
        {
            AssertUtils.NotEmpty(configsVersion, "configsVersion");
            AssertUtils.NotEmpty(locale, "locale");
            // Adds the configuration version the client holds; the reply is one of the return
            // codes handled in HandleSyncClientConfigsResponse.
            server.SendCustomOperation(OperationCode.SyncClientConfigs, new Dictionary<byte, object>
            {
                { ParameterCode.ClientVersion, Game.ClientVersion },
                { ParameterCode.Version, configsVersion },     
                { ParameterCode.Locale, locale } 
            }, false);
        }

        protected virtual void OnConfigsContentLoaded(ConfigsContentLoadedEventArgs args)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = ConfigsContentLoaded;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnConfigsContentActual(EventArgs args)
        {
            var handler = ConfigsContentActual;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnInvalidClientVersion(EventArgs args)
        {
            var handler = InvalidClientVersion;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void HandleSyncClientConfigsResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
        {
            // Return codes are compared after casting the enum to byte; a code other than the
            // three below is ignored without an event.
            if (operationResponse.ReturnCode == (byte)OperationReturnCode.ConfigsContentLoaded)
            {
                object parameter;

                // A loaded response without the Configurations parameter is logged, then throws
                // InvalidOperationException out of HandleOperationResponse.
                if (operationResponse.Parameters.TryGetValue(ParameterCode.Configurations, out parameter))
                {
                    var configs = (ClientConfigsDTO)parameter;

                    // The content arrives zipped and is unzipped as UTF-8 text before being handed
                    // to subscribers with its version.
                    string configsContent = CompressionHelper.UnzipContent(configs.ConfigsDataZipped, Encoding.UTF8);

                    var args = new ConfigsContentLoadedEventArgs();
                    args.Version = configs.Version;
                    args.ConfigurationContent = configsContent;
                    
                    this.OnConfigsContentLoaded(args);
                }
                else
                {
                    iPetLogger.Log(iPetLogger.LogTypes.UI, "Can't get ClientConfigsDTO parameter from SyncClientConfigs operation response.");
                    throw new InvalidOperationException("Can't get ClientConfigsDTO parameter from SyncClientConfigs operation response.");
                }
            }
            else if (operationResponse.ReturnCode == (byte)OperationReturnCode.ConfigsContentActual)
            {
                // Raised with EventArgs.Empty; no content is read from the response.
                OnConfigsContentActual(EventArgs.Empty);
            }
            else if (operationResponse.ReturnCode == (byte)OperationReturnCode.InvalidClientVersion)
            {
                iPetLogger.Log(iPetLogger.LogTypes.Strategy, "The client version is invalid.");
                OnInvalidClientVersion(EventArgs.Empty);
            }
        }
    }

}
