/*
 * Sends the pet-creation request with a genome string and handles the reply. On a reply with both
 * pet and timestamp, it marks the server Synchronized and then raises the static PetCreated event.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
    public class ProfileSetupStrategy : Strategy
    {
        public static event EventHandler<PetDownloadedEventArgs> PetCreated;      

        public ProfileSetupStrategy(PhotonServer photonServer)
            : base(photonServer)
        {
        }

        /// <summary>
        /// Calls server.SendCustomOperation directly; the reply is routed by
        /// HandleOperationResponse.
        /// </summary>
        public void CreatePet(string genom)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending creating pet request.  Genom: " + genom);
            server.SendCustomOperation((byte)ProfileSetupOperationsEnum.CreatePet, ParameterCode.Genome, genom);
        }

        /// <summary>
        /// Does not call a base implementation and claims only the CreatePet reply, leaving
        /// IsHandled unchanged for every other code.
        /// </summary>
        public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
            byte operationCode = operationHandlingData.OperationResponse.OperationCode;
            switch (operationCode)
            {              
                case (byte)ProfileSetupOperationsEnum.CreatePet:
                    HandlePetCreatedResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                default:
                    break;
            }
        }

        private void HandlePetCreatedResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Pet Created Response");
            object pet;
            // When the Pet key is missing, TryGetValue leaves pet null, which the error check
            // below reports.
            if (operationResponse.Parameters.TryGetValue(ParameterCode.Pet, out pet) && pet != null)
            {
                PetDTO petDto = (PetDTO)pet;
                PlayerPet playerPet = TypesConverter.PetDtoToPlayerPet(petDto);
                object timestamp;
                if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp))
                {
                    // Converts the timestamp to DateTime, relabels it as UTC, and converts it back
                    // to DateTimeDTO.
                    DateTimeDTO timestampVal =
                        (DateTimeDTO)DateTime.SpecifyKind((DateTime)(DateTimeDTO)timestamp, DateTimeKind.Utc);

                    // The state is set before the event fires, so PetCreated subscribers already
                    // see the server as Synchronized.
                    server.SetCurrentState(StateType.Synchronized);
                    OnPetCreated(new PetDownloadedEventArgs(playerPet, (DateTime)timestampVal));
                }
                // Logs success whenever a pet was read, even if the missing timestamp meant no
                // event was raised.
                iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Pet created {0} succesfully", playerPet.Name);               
            }

            if (pet == null)
            {
                UnityEngine.Debug.LogError("Could not get created pet from server!");
            }
        }

        private void OnPetCreated(PetDownloadedEventArgs args)
        {
            if (PetCreated != null)
                PetCreated(this, args);
        }
    }
}
