/*
 * Drives registration and login against the server. Public methods build registration or login
 * DTOs and send them as operations 254 and 255, each tagged with the client version.
 * HandleOperationResponse routes the matching responses back to private handlers by operation
 * code. The last registration and login requests are kept in fields, because responses are read
 * according to the mode that was sent and ReLogin replays a login after a disconnect. Successful
 * responses store and save the user details, move the server to the Authenticated state and raise
 * static events, while failures raise static failure events with localized messages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using games.BattleForNiria.Client.Networking;
using ExitGames.Client.Photon;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
    public class AuthenticationStrategy : Strategy
    {
        #region [  Public Events  ]
        /// <summary>
        /// The events are static, so subscribers receive results from any instance, with the
        /// raising instance passed as sender. ReadyForPetCreation is raised for login return code
        /// 124 and ReadyToSync for 125.
        /// </summary>
        public static event EventHandler<RegistrationFailEventArgs> RegistrationFailed;
        public static event EventHandler<LoginSuccessEventArgs> ReadyForPetCreation;
        public static event EventHandler<LoginFaildEventArgs> LoginFailed;
        public static event EventHandler<ReadyToSyncEventArgs> ReadyToSync;
        public static event EventHandler<EventArgs> InvalidClientVersion;
        #endregion

        #region [  Private Fields  ]
        /// <summary>
        /// Stored by SendRegistrationRequest so HandleRegistrationResponse knows which mode
        /// succeeded and, for VK, can reuse the id and key for the follow-up login.
        /// </summary>
        private RegistrationRequestDTO lastRegistrationRequestDTO;
        /// <summary>
        /// Set on every login send. The login response handler reads it for the mode, and ReLogin
        /// reads it to resend the same credentials.
        /// </summary>
        private LoginRequestDTO lastLoginRequestDTO;
        #endregion

        #region [  Constructors  ]

        public AuthenticationStrategy(PhotonServer photonServer)
            : base(photonServer)
        { }
        #endregion

        #region [  Public Methods  ]

        /// <summary>
        /// Claims only operation codes 254 (registration) and 255 (login) by setting IsHandled; any
        /// other code is left untouched for the state's other strategies.
        /// </summary>
        public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
            switch (operationHandlingData.OperationResponse.OperationCode)
            {
                case 254:
                    HandleRegistrationResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;

                case 255:
                    HandleLoginResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
            }
        }

        public void ApplicationRegistration()
        {
            // Application registration carries only the mode and no credentials; on success the
            // server returns the user, which HandleRegistrationResponse then logs in.
            RegistrationRequestDTO applicationRegistration = new RegistrationRequestDTO { RegistrationMode = RegistrationMode.Application };
            SendRegistrationRequest(applicationRegistration);
        }

        public void ApplicationLogin(string nickname, string password)
        {
            AppLoginDataDTO applicationLogin = new AppLoginDataDTO { Nickname = nickname, Password = password };
            LoginRequestDTO loginRequest = new LoginRequestDTO
            {
                LoginData = applicationLogin,
                LoginMode = LoginMode.Application
            };
            lastLoginRequestDTO = loginRequest;
            SendLoginRequest(loginRequest);
        }

        public void FacebookRegistration(string token)
        {
            FbRegistrationDataDTO fbRegistration = new FbRegistrationDataDTO { AccessToken = token };
            RegistrationRequestDTO registrationRequest = new RegistrationRequestDTO
            {
                RegistrationData = fbRegistration,
                RegistrationMode = RegistrationMode.Facebook
            };
            SendRegistrationRequest(registrationRequest);
        }

        public void FacebookLogin(string fbAccessToken)
        {
            FbLoginDataDTO fbLogin = new FbLoginDataDTO { AccessToken = fbAccessToken };
            LoginRequestDTO loginRequestDTO = new LoginRequestDTO
            {
                LoginData = fbLogin,
                LoginMode = LoginMode.Facebook
            };
            lastLoginRequestDTO = loginRequestDTO;
            SendLoginRequest(loginRequestDTO);
        }

        public void VKRegistration(long id, string authKey, string userName)
        {
            VkRegistrationDataDTO vkRegistration = new VkRegistrationDataDTO { AuthKey = authKey, UserId = id, Username = userName};
            RegistrationRequestDTO registrationRequest = new RegistrationRequestDTO
            {
                RegistrationData = vkRegistration,
                RegistrationMode = RegistrationMode.VK
            };

            SendRegistrationRequest(registrationRequest);
        }

        public void VKLogin(long id, string authKey)
        {
            VkLoginDataDTO vkLogin = new VkLoginDataDTO { AuthKey = authKey, UserId = id };
            LoginRequestDTO loginRequestDTO = new LoginRequestDTO
            {
                LoginData = vkLogin,
                LoginMode = LoginMode.VK
            };
            lastLoginRequestDTO = loginRequestDTO;
            SendLoginRequest(loginRequestDTO);
        }

        public void CheckNicknameUnique(string name)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Checking nickname uniquness: " + name);
            // Operation 252 carries the client version and the nickname; the trailing true is the
            // encrypt flag, as in the other authentication sends.
            server.SendCustomOperation(252, new Dictionary<byte, object> { { (byte)CommonDataCodes.ClientVersion, Game.ClientVersion }, { (byte)CommonDataCodes.Nickname, name } }, true);
        }

        public void ReLogin()
        {
            // Does nothing until some login has been sent, since there is no request to replay.
            if (lastLoginRequestDTO != null)
            {
                iPetLogger.Log(iPetLogger.LogTypes.Strategy, "...Authorising after disconnection");
                SendLoginRequest(lastLoginRequestDTO);
            }
        }

        #endregion

        #region [  Private Methods  ]

        private void SendRegistrationRequest(RegistrationRequestDTO registrationRequestDto)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending registration request. RegistrationMode {0}.", registrationRequestDto.RegistrationMode);
            // Stored before sending so the response handler can read the mode that was requested.
            lastRegistrationRequestDTO = registrationRequestDto;
            // The trailing true is the encrypt flag; the client version goes with every request so
            // the server can answer with InvalidClientVersion.
            server.SendCustomOperation(254, new Dictionary<byte, object> { { (byte)CommonDataCodes.ClientVersion, Game.ClientVersion }, { (byte)CommonDataCodes.RegistrationRequest, registrationRequestDto } }, true);
        }

        private void SendLoginRequest(LoginRequestDTO loginRequestDTO)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending login request. LoginMode '{0}'.", loginRequestDTO.LoginMode);
            lastLoginRequestDTO = loginRequestDTO;
            server.SendCustomOperation(255, new Dictionary<byte, object> { { (byte)CommonDataCodes.ClientVersion, Game.ClientVersion }, { (byte)CommonDataCodes.LoginRequest, loginRequestDTO } }, true);
        }

        private void HandleRegistrationResponse(OperationResponse operationResponse)
        {
            switch (operationResponse.ReturnCode)
            {
                case (short)OperationReturnCode.Ok:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Registration successful.");
                    // The application path saves the server-issued credentials and immediately
                    // logs in with them, so a new user ends in the same login flow as a returning
                    // one. If the response lacks the User parameter, no login follows.
                    if (lastRegistrationRequestDTO.RegistrationMode == RegistrationMode.Application)
                    {
                        object userSerial;
                        if (operationResponse.Parameters.TryGetValue((byte)CommonDataCodes.User, out userSerial))
                        {
                            UserDTO user = (UserDTO)userSerial;
                            Game.UserInfo = new UserInfo { Username = user.Username, Password = user.Password, ID = user.Id };
                            SavesManager.SaveUser();

                            ApplicationLogin(user.Username, user.Password);
                        }
                    }
                    else if (lastRegistrationRequestDTO.RegistrationMode == RegistrationMode.VK)
                    {
                        // The id and auth key come from the stored request and are reused for the
                        // automatic VK login.
                        VkRegistrationDataDTO user = (VkRegistrationDataDTO)lastRegistrationRequestDTO.RegistrationData;

                        VKLogin(user.UserId, user.AuthKey);
                    }
                    break;

                // Codes 100 to 102 each report an existing user for one registration type, with a
                // localized message and the matching RegistrationType.
                case 101:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "User with this facebook id already exists.");
                    OnRegistrationFaild(new RegistrationFailEventArgs(LocalizedData.GetString("Code.AuthenticationStrategy.FbUserExist"), RegistrationType.Facebook));
                    break;

                case 102:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "User with this vk id already exists.");
                    OnRegistrationFaild(new RegistrationFailEventArgs(LocalizedData.GetString("Code.AuthenticationStrategy.VkUserExist"), RegistrationType.Vkontakte));
                    break;

                case 100:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "User with this name already exists.");
                    OnRegistrationFaild(new RegistrationFailEventArgs(LocalizedData.GetString("Code.AuthenticationStrategy.UserWithMailExist"), RegistrationType.Application));
                    break;

                // A version mismatch raises InvalidClientVersion rather than RegistrationFailed.
                case (short)OperationReturnCode.InvalidClientVersion:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "The client version is invalid.");
                    OnInvalidClientVersion(EventArgs.Empty);
                    break;

                // Any other code raises RegistrationFailed with type Unknown and the raw return
                // code and debug message, not a localized string.
                default:
                    OnRegistrationFaild(new RegistrationFailEventArgs("Invalid Registration operation. Return Code: " + operationResponse.ReturnCode + " Message: " + operationResponse.DebugMessage, RegistrationType.Unknown));
                    break;
            }
        }

        private void HandleLoginResponse(OperationResponse operationResponse)
        {
            switch (operationResponse.ReturnCode)
            {
                // Code 124 is a successful login that leads to pet creation. User info is replaced
                // and saved only if the response carries a User, and the Facebook id is copied
                // only for Facebook logins.
                case 124:
                    object userSerial;
                    if (operationResponse.Parameters.TryGetValue((byte)CommonDataCodes.User, out userSerial))
                    {
                        UserDTO user = (UserDTO)userSerial;

                        Game.UserInfo = new UserInfo { Username = user.Username, Password = user.Password, ID = user.Id};
                        if (lastLoginRequestDTO.LoginMode == LoginMode.Facebook)
                        {
                            Game.UserInfo.FacebookId = user.FacebookId;
                        }
                        SavesManager.SaveUser();
                    }
                    // The state switches to Authenticated before the event is raised, so handlers
                    // already run under the new state and its strategies.
                    server.SetCurrentState(StateType.Authenticated);
                    OnReadyForPetCreation(new LoginSuccessEventArgs(lastLoginRequestDTO.LoginMode));

                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Login successful. Proceeding to pet creation.");
                    break;

                case 120:
                    // Code 120 reports rejected credentials with the same localized message for
                    // application and Facebook logins, tagged with the mode.
                    if (lastLoginRequestDTO.LoginMode == LoginMode.Application)
                    {
                        OnLoginFailed(new LoginFaildEventArgs(LocalizedData.GetString("Code.Common.IvalidCredentials"), LoginMode.Application));
                    }
                    else if (lastLoginRequestDTO.LoginMode == LoginMode.Facebook)
                    {
                        OnLoginFailed(new LoginFaildEventArgs(LocalizedData.GetString("Code.Common.IvalidCredentials"), LoginMode.Facebook));
                    }
                    break;
                // Code 125 is a successful login for a user whose data is to be synchronised. User
                // info is saved as for 124, but the state change and ReadyToSync happen only if a
                // Timestamp parameter is present.
                case 125:
                    object fastSyncUserSerial;
                    if (operationResponse.Parameters.TryGetValue((byte)CommonDataCodes.User, out fastSyncUserSerial))
                    {
                        UserDTO user = (UserDTO)fastSyncUserSerial;

                        Game.UserInfo = new UserInfo { Username = user.Username, Password = user.Password, ID = user.Id };
                        if (lastLoginRequestDTO.LoginMode == LoginMode.Facebook)
                        {
                            Game.UserInfo.FacebookId = user.FacebookId;
                        }
                        SavesManager.SaveUser();
                    }
                    object dateTimeSerial;
                    if (operationResponse.Parameters.TryGetValue((byte)CommonDataCodes.Timestamp, out dateTimeSerial))
                    {
                        server.SetCurrentState(StateType.Authenticated);
                        // SpecifyKind labels the server time as UTC without shifting it, so 12:00
                        // stays 12:00 with Kind set to Utc.
                        DateTime datetime = DateTime.SpecifyKind((DateTime)(DateTimeDTO)dateTimeSerial, DateTimeKind.Utc);
                        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Login successful. Syncing");
                        OnReadyToSync(new ReadyToSyncEventArgs(datetime));
                    }
                    else
                    {
                        // Here the user data may already be saved, but the client keeps its
                        // current state and no event is raised.
                        iPetLogger.LogWarning(iPetLogger.LogTypes.PhotonServer, "Error! Could not fetch received data");
                    }
                    break;

                // This is handled the same way as during registration.
                case (short)OperationReturnCode.InvalidClientVersion:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "The client version is invalid.");
                    OnInvalidClientVersion(EventArgs.Empty);
                    break;

                default:
                    // Unrecognised codes use the generic unknown-error message with the mode of
                    // the last login.
                    OnLoginFailed(new LoginFaildEventArgs(LocalizedData.GetString("Code.AuthenticationStrategy.UnknownLoginError"), lastLoginRequestDTO.LoginMode));
                    break;
            }
        }

        /// <summary>
        /// Each On helper logs first and then raises its static event only when it has a
        /// subscriber, because invoking a null delegate would throw.
        /// </summary>
        private void OnLoginFailed(LoginFaildEventArgs args)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Login failed: " + args.ErrorMessage);

            if (LoginFailed != null)
            {
                LoginFailed(this, args);
            }
        }

        private void OnReadyForPetCreation(LoginSuccessEventArgs args)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Ready For Pet Creation event raised.");

            if (ReadyForPetCreation != null)
            {
                ReadyForPetCreation(this, args);
            }
        }

        private void OnReadyToSync(ReadyToSyncEventArgs args)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Synchronization event raised.");

            if (ReadyToSync != null)
            {
                ReadyToSync(this, args);
            }
        }

        private void OnRegistrationFaild(RegistrationFailEventArgs args)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Registration failed event raised.");

            if (RegistrationFailed != null)
            {
                RegistrationFailed(this, args);
            }
        }

        private void OnInvalidClientVersion(EventArgs args)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Invalid client version event raised.");

            if (InvalidClientVersion != null)
            {
                InvalidClientVersion(this, args);
            }
        }
        #endregion
    }
}
