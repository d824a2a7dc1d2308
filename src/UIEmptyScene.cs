/*
 * A placeholder scene GUI that shows the loaded scene's name above a centred 300 by 50 "Main Menu"
 * button, which changes the location to the map. The rectangles are computed once in Start, so
 * they keep the screen size they were computed with.
 */
using UnityEngine;

public class UIEmptyScene : MonoBehaviour
{
	Rect labelPosition;
	Rect buttonPosition;
	
	public GUISkin guiSkin;
	
	public void Start()
	{
		buttonPosition = new Rect((Screen.width - 300) / 2.0f, (Screen.height - 50) / 2.0f, 300, 50);
		// The label uses the button's rectangle shifted 75 pixels up.
		labelPosition = new Rect((Screen.width - 300) / 2.0f, (Screen.height - 50) / 2.0f - 75, 300, 50);
	}
	
	protected void OnGUI()
	{
		// The skin is applied on every OnGUI pass, before any control is drawn.
		GUI.skin = guiSkin;
		
		GUI.Label(labelPosition, Application.loadedLevelName, "sceneLabel");

		if (GUI.Button(buttonPosition, "Main Menu"))
		{
			LocationManager.ChangeLocation(LocationNames.Map);
		}
	}

}
