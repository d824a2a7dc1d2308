/*
 * A single sound toggle that shows either the on button or the off button. Start forces the music
 * and effects settings to agree. The Switch methods flip settings, save them, and show the state
 * of the flipped setting.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour {

	// Links for UI elements
	public UIButton onButton;
	public UIButton offButton;
	
	bool on = true;
	
	void Start()
	{
		// Both stay on only if both were on; for example, music on with effects off turns both
		// off.
		on = Game.Settings.MusicOn && Game.Settings.SfxOn;
		Game.Settings.SfxOn = on;
		Game.Settings.MusicOn = on;
		SwitchState(on);
	}

	private void SwitchState(bool state)
	{
		on = state;
		
		// Exactly one of the two buttons is active at a time.
		onButton.gameObject.SetActiveRecursively(state);
		offButton.gameObject.SetActiveRecursively(!state);
	}
	
	public void SwitchMusic()
	{
		Game.Settings.MusicOn = !Game.Settings.MusicOn;
		Game.SaveApplicationSettings();
		SwitchState(Game.Settings.MusicOn);
	}
	
	public void SwitchSfx()
	{
		Game.Settings.SfxOn = !Game.Settings.SfxOn;
		Game.SaveApplicationSettings();
		SwitchState(Game.Settings.SfxOn);
	}
	
	public void SwitchBoth()
	{
		Game.Settings.MusicOn = !Game.Settings.MusicOn;
		Game.Settings.SfxOn = !Game.Settings.SfxOn;
		Game.SaveApplicationSettings();
		// After Start the two settings are equal, so flipping both keeps them equal and MusicOn
		// reflects both.
		SwitchState(Game.Settings.MusicOn);
	}
}
