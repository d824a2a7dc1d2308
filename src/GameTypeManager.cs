/*
 * Chooses the game type at startup and loads the matching start scene. Debug builds pick Vkontakte
 * in the web player and MobileDevice elsewhere. Release builds pick MobileDevice outside the web
 * player and otherwise go through DetectSocialNetwork, which also sets Vkontakte.
 */
using System;
using UnityEngine;

public class GameTypeManager : MonoBehaviour
{
	public GameTypeManager()
	{
	}

	private void Start()
	{
        if (Debug.isDebugBuild)
        {
            if (Application.isWebPlayer)
            {
                Game.SetGameType(GameType.Vkontakte);
                LoadStartScene(Game.Type);
                return;
            }
            else
            {
                Game.SetGameType(GameType.MobileDevice);
                LoadStartScene(Game.Type);
                return;
            }
        }
        else
        {
            if (!Application.isWebPlayer)
            {
                Game.SetGameType(GameType.MobileDevice);
                LoadStartScene(Game.Type);
            }
            else
            {
                DetectSocialNetwork();
            }
        }


        // Only the release paths reach this line; the debug branches return first and leave
        // multitouch unchanged.
        Input.multiTouchEnabled = false;
	}

	private void DetectSocialNetwork()
	{
        Game.SetGameType(GameType.Vkontakte);
        LoadStartScene(Game.Type);
	}

	private void SocialNetworkResponse(string response)
	{        
        Debug.Log(response);

		// Matches by substring, testing vk.com before facebook.com; a response that contains
		// neither throws.
		if (response.Contains("vk.com"))
		{
			Game.SetGameType(GameType.Vkontakte);
			LoadStartScene(Game.Type);
		}
		else if (response.Contains("facebook.com"))
		{
			Game.SetGameType(GameType.Facebook);
			LoadStartScene(Game.Type);
		}
		else
		{
			throw new InvalidOperationException("Game type is not recognized");
		}
	}

	private void LoadStartScene(GameType type)
	{
        switch (type)
        {
            case GameType.MobileDevice:
                Application.LoadLevel("StartMobile");
                break;
            case GameType.Vkontakte:
                Application.LoadLevel("StartVkontakte");
                break;
            case GameType.Facebook:
                Application.LoadLevel("StartFacebook");
                break;
            // Any other type loads no scene.
            default:
                break;
        }
    }
}
