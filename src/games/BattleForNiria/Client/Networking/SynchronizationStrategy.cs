/*
 * Downloads the player's pet from the server and reports results through static events.
 * DownloadPetFromServer sends GetPet. HandleOperationResponse routes only GetPet responses, whose
 * handler converts the returned PetDTO into a PlayerPet and raises PetDownloadedFromServer with
 * the server time marked as UTC. HandleSetPetResponse maps a set-pet result: Ok raises
 * PetUploadedToServer with the server time, and each pet validation error logs a warning and
 * requests the pet again.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
    public class SynchronizationStrategy : AuthorisedStrategy
    {
        #region .ctor

        public SynchronizationStrategy(PhotonServer server)
            : base(server)
        {
        }

        #endregion

        #region Public events

        public static event EventHandler<PetUploadedEventArgs> PetUploadedToServer;

        public static event EventHandler<PetDownloadedEventArgs> PetDownloadedFromServer;

        #endregion

        #region Overriden methods

        public override void HandleEvent(EventHandlingData eventHandlingData)
        {
            // Events are passed to the base strategy unchanged.
            base.HandleEvent(eventHandlingData);
        }

        public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
            base.HandleOperationResponse(operationHandlingData);
            // Only GetPet is recognised; any other code is left as the base handler left it.
            switch (operationHandlingData.OperationResponse.OperationCode)
            {
                case OperationCode.GetPet:
                    HandleGetPetResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                
            }
        }

        #endregion

        #region Private methods

        private void HandleGetPetResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Get Pet Response");
            switch (operationResponse.ReturnCode)
            {
                // Only an Ok return code is acted on; other codes are neither logged nor raised.
                case (short)OperationReturnCode.Ok:
                    {
                        object param;
                        PetDTO retrivedPet;
                        PlayerPet playerPet;
                        DateTime serverTimestamp;

                        // The pet parameter must be present and non-null; otherwise only a warning
                        // is logged and no event is raised.
                        if (operationResponse.Parameters.TryGetValue(ParameterCode.Pet, out param) && param != null)
                        {
                            retrivedPet = ((PetDTO)param);
                            playerPet = TypesConverter.PetDtoToPlayerPet(retrivedPet);
                            // Without a timestamp parameter, the converted pet is dropped
                            // silently, with no event and no log.
                            if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out param))
                            {
                                // SpecifyKind marks the server time as UTC without changing its
                                // ticks.
                                serverTimestamp = DateTime.SpecifyKind((DateTimeDTO)param, DateTimeKind.Utc);                              
                                OnPetDownloadedFromServer(new PetDownloadedEventArgs(playerPet, serverTimestamp));
                            }

                        }
                        else
                        {
                            iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Can't get PetDTO from GetPetResponse.");
                        }
                    }  
                    break;
                
            }
        }

        private void HandleSetPetResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Set Pet Response");
            // The short return code is cast to OperationReturnCode; a code outside the listed
            // cases is ignored.
            switch ((OperationReturnCode)operationResponse.ReturnCode)
            {
                case OperationReturnCode.Ok:
                    {
                        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Set Pet State successful");
                        HandleSetPetSuccessful(operationResponse);
                        break;
                    }

                // Each validation error below is answered the same way: log it and send GetPet, so
                // the server's copy of the pet comes back through HandleGetPetResponse.
                case OperationReturnCode.InvalidChestItemsCount:
                    {
                        iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Invalid Chest Items Count error received");
                        DownloadPetFromServer();
                        break;
                    }

                case OperationReturnCode.InvalidChestItemsContent:
                    {
                        iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Invalid Chest Items Content error received");
                        DownloadPetFromServer();
                        break;
                    }

                case OperationReturnCode.InvalidRigItemsCount:
                    {
                        iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Invalid Rig Items Count error received");
                        DownloadPetFromServer();
                        break;
                    }

                case OperationReturnCode.InvalidRigItemsPosition:
                    {
                        iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Invalid Rig Items Position error received");
                        DownloadPetFromServer();
                        break;
                    }

                case OperationReturnCode.InvalidChestItemsPosition:
                    {
                        iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Invalid Chest Items Position error received");
                        DownloadPetFromServer();
                        break;
                    }
            }
        }

        private void HandleSetPetSuccessful(OperationResponse operationResponse)
        {
            object param;
            DateTime serverTimestamp;

            // A success without a timestamp raises nothing; otherwise the time is marked UTC as on
            // the download path.
            if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out param))
            {
                serverTimestamp = DateTime.SpecifyKind((DateTimeDTO)param, DateTimeKind.Utc);
                OnPetUploadedToServer(new PetUploadedEventArgs(serverTimestamp));
            }
        }

        private void OnPetDownloadedFromServer(PetDownloadedEventArgs args)
        {
            // Nothing is raised when no handler is subscribed; the events are static, so a
            // subscriber hears every instance.
            if (PetDownloadedFromServer != null)
            {
                PetDownloadedFromServer(this, args);
            }
        }

        private void OnPetUploadedToServer(PetUploadedEventArgs args)
        {
            if (PetUploadedToServer != null)
            {
                PetUploadedToServer(this, args);
            }
        }

        #endregion

        #region Public methods

        public void UploadPetToServer(PlayerPet playerPet)
        {
            AssertUtils.NotNull(playerPet, "playerPet");
        }

        public void DownloadPetFromServer()
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending request for downloading pet from server");
            // GetPet carries no parameters; the result arrives through HandleGetPetResponse.
            SendCustomOperation(OperationCode.GetPet);
        }

        #endregion
    }
}
