/*
 * Tower screen where the player steps through levels 1 to maxLevel. Each level has its own
 * background texture from Resources at "Tower/<level>", a panel, and a mob name from the mobs
 * config. MobFight pays the energy cost for the pet's level, saves the tower level in PlayerPrefs
 * and asks the server for a mob fight. Start reads that saved level back, using 1 when none is
 * saved, and deletes the key.
 */
using System;
using UnityEngine;
using games.BattleForNiria.Client.Networking;

public class UITowerController : UIRiggingViewController
{
	public int maxLevel = 10;
	
	public SpriteText levelLabel;
	
	public SpriteText mobName;
	
	public GameObject upButton;
	
	public GameObject downButton;
	
	public MeshRenderer background;
	
	private int currentLevel = 0;

    private Texture curBackground;
    private MobsConfig mobsConfig;

	protected override void Start ()
	{
        base.Start();
        this.mobsConfig = Game.Configuration.MobsConfig;
        this.currentLevel = PlayerPrefs.GetInt("TowerLevelKey", 1);
        PlayerPrefs.DeleteKey("TowerLevelKey");
        ChangeLevel(this.currentLevel);
    }
    
    public void DownButtonPressed()
    {
    	ChangeLevel(currentLevel - 1);
    	SoundPlayer.PlaySound("ButtonClick");
    }
    
    public void UpButtonPressed()
    {
    	ChangeLevel(currentLevel + 1);
    	SoundPlayer.PlaySound("ButtonClick");
    }
    
    private void ChangeLevel(int level)
    {
    	// Clamping keeps the level in 1..maxLevel; for example, pressing down at level 1 stays at
    	// 1. The Mobs index below is level - 1.
    	currentLevel = Mathf.Clamp(level, 1, maxLevel);
    	
    	//set level label
    	this.levelLabel.Text = String.Format(LocalizedData.GetString("Code.UITowerController.Level"), currentLevel);
    	
    	//set background
    	if (curBackground != null)
    	{
    		// Unloads the previous level's texture before loading the next.
    		Resources.UnloadAsset(curBackground);
    	}
    	
    	curBackground = (Texture)Resources.Load("Tower/" + currentLevel);
    	
    	this.background.material.mainTexture = curBackground;
        this.panelManager.Dismiss();
        this.panelManager.BringIn(this.currentLevel);
        this.mobName.Text = this.mobsConfig.Mobs[this.currentLevel - 1].Name;	
        
        //show-hide buttons
        if (currentLevel == maxLevel)
        {
        	this.upButton.SetActiveRecursively(false);
        }
        else
        {            
        	this.upButton.SetActiveRecursively(true);
        }
        
        if (currentLevel == 1)
        {
        	this.downButton.SetActiveRecursively(false);
        }
        else
        {
        	this.downButton.SetActiveRecursively(true);
        }
    }	

    public void MobFight()
    {
    	// The cost is indexed by pet level - 1; for example, a level 3 pet pays
    	// TowerEnergyFlow[2].
    	int energyFlowSize = Game.Configuration.LevelDependentStatsConfig.TowerEnergyFlow[Game.MyPet.Level - 1];

    	if(Game.MyPet.Energy >= energyFlowSize)
    	{
			Game.MyPet.Energy -= energyFlowSize;
    		Debug.Log("PVE="+energyFlowSize);
			PlayerPrefs.SetInt("TowerLevelKey", this.currentLevel);
			PhotonServer.Instance.GetStrategy<BattleStrategy>().FightWithMob(this.currentLevel);
			ScreenLocker.Lock(LocalizedData.GetString("Code.UITowerController.MonsterToBattle"), 10f);
		}
		else
		{
			// Not enough energy: offers an energy purchase and queues a pet phrase instead of
			// fighting.
			PurchaseManager.Instance.BuyEnergy();
			PetPhrasesController.EnqeuePhrase(PhraseType.NotEnoughEnergy);
		}
        SoundPlayer.PlaySound("ButtonClick");	
    }
}
