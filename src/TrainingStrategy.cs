/*
 * Sends skill learning and skill level-up requests and applies the server's answers to the local
 * pet. LearnSkill and UpSkillLevel send the skill id as a custom operation, and
 * HandleOperationResponse routes the reply by code. Both handlers parse with the same
 * ParseLearnSkillResponse, record the skill on Game.MyPet, set the balance and save the pet with
 * the server time. They differ only in the event raised, SkillLearned or SkillLevelUp, both
 * carrying SkillLearnedEventArgs.
 */
using System;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common.DataContracts;
using UnityEngine;

public class TrainingStrategy : AuthorisedStrategy
{
    #region .ctor

    public TrainingStrategy(PhotonServer photonServer)
        : base(photonServer)
    {
    }

    #endregion

    #region Public events

    public static event EventHandler<SkillLearnedEventArgs> SkillLearned;

    public static event EventHandler<SkillLearnedEventArgs> SkillLevelUp;

    #endregion

    #region Public methods

    public void LearnSkill(string skillId)
    {
        // The server's answer comes back through HandleOperationResponse, not as a return value.
        SendCustomOperation(OperationCode.LearnSkill, ParameterCode.SkillId, skillId);
    }

    public void UpSkillLevel(string skillId)
    {
        SendCustomOperation(OperationCode.LevelUpSkill, ParameterCode.SkillId, skillId);
    }

    #endregion

    #region Overriden methods

    public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
    {
        // Only LearnSkill and LevelUpSkill are marked handled; other codes keep the base
        // strategy's outcome.
        base.HandleOperationResponse(operationHandlingData);

        switch (operationHandlingData.OperationResponse.OperationCode)
        {
            case OperationCode.LearnSkill:
                HandleLearnSkill(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;

            case OperationCode.LevelUpSkill:
                HandleUpSkillLevel(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;
        }
    }

    #endregion
    
    #region Protected methods

    /// <summary>
    /// The event is static, so any subscriber hears skills learned through any instance; nothing
    /// happens when none is subscribed.
    /// </summary>
    protected virtual void OnSkillLearned(SkillLearnedEventArgs args)
    {
        if (SkillLearned != null)
        {
            SkillLearned(this, args);
        }
    }

    protected virtual void OnSkillLevelUp(SkillLearnedEventArgs args)
    {
        if (SkillLevelUp != null)
        {
            SkillLevelUp(this, args);
        }
    }

    #endregion
    
    #region Private methods

    private void HandleLearnSkill(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling LearnSkill response");

        switch (operationResponse.ReturnCode)
        {
            case (short)OperationReturnCode.Ok:
                // A missing parameter makes the parser throw before the pet changes, and the
                // exception propagates out of HandleOperationResponse.
                var args = ParseLearnSkillResponse(operationResponse);

                Game.MyPet.LearnedSkills.Learn(args.Skill);
                Game.MyPet.SetBalance(args.Balance);
                SavesManager.SavePet(args.ServerTimestamp);

                // Raised after the pet is saved, so subscribers see the new skill and balance.
                OnSkillLearned(args);
                break;
            // A refusal is only logged; no event is raised, so subscribers are not told.
            case (short)OperationReturnCode.ImpossibleToLearnSkill:
                iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Impossible Learn Skill");
                break;
            default:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Unknow operation return code received for the LearnSkill response. Return code: {0}. Dubug Message: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage);
                break;
        }
    }

    private void HandleUpSkillLevel(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling UpSkillLevel response");

        switch (operationResponse.ReturnCode)
        {
            case (short)OperationReturnCode.Ok:
                var args = ParseLearnSkillResponse(operationResponse);

                // A level-up is recorded through the same Learn call as a new skill, with the
                // level taken from the response's SkillDTO.
                Game.MyPet.LearnedSkills.Learn(args.Skill);
                Game.MyPet.SetBalance(args.Balance);
                SavesManager.SavePet(args.ServerTimestamp);

                OnSkillLevelUp(args);
                break;
            case (short) OperationReturnCode.ImpossibleLevelUpSkill:
                iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Impossible Up Skill Level");
                break;
            default:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Unknow operation return code received for the UpSkillLevel response. Return code: {0}. Dubug Message: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage);
                break;
        }
    }

    private SkillLearnedEventArgs ParseLearnSkillResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        object parameter;
        string skillId;
        int skillLevel;
        DateTime serverTimestamp;
        int realMoney;
        int virtualMoney;

        // Parameters are read in order, and the first missing one throws; the messages name both
        // operations because both handlers share this parser.
        if (operationResponse.Parameters.TryGetValue(ParameterCode.Skill, out parameter))
        {
            var skillDTO = (SkillDTO) parameter;
            skillId = skillDTO.Id;
            skillLevel = skillDTO.Level;
        }
        else
        {
            throw new InvalidOperationException("Can't get SkillDTO from LearnSkill(LevelUpSkill) response.");
        }

        if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out parameter))
        {
            serverTimestamp = (DateTimeDTO)parameter;
        }
        else
        {
            throw new InvalidOperationException("Can't get DateTimeDTO from LearnSkill(LevelUpSkill) response.");
        }

        if (operationResponse.Parameters.TryGetValue(ParameterCode.VirtualMoney, out parameter))
        {
            virtualMoney = (int)parameter;
        }
        else
        {
            throw new InvalidOperationException("Can't get VirtualMoney from LearnSkill(LevelUpSkill) response.");
        }

        if (operationResponse.Parameters.TryGetValue(ParameterCode.RealMoney, out parameter))
        {
            realMoney = (int)parameter;
        }
        else
        {
            throw new InvalidOperationException("Can't get RealMoney from LearnSkill(LevelUpSkill) response.");
        }

        var skill =  SkillFactory.CreateSkill(skillId, skillLevel);
        
        // The argument order here is timestamp, skill, money, while Money itself takes real money
        // before virtual.
        return new SkillLearnedEventArgs(serverTimestamp, skill, new Money(realMoney, virtualMoney));
    }

    #endregion
}
