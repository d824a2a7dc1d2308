/*
 * Opens the book scene at a chosen page and keeps it usable across server reconnects. ShowBook
 * locks the screen, stores the page index under the BookPage preference and loads the Book level.
 * Start reads and deletes that key, unlocks the screen and shows the matching panel and radio
 * button. While the scene is active, a disconnect locks and pauses the game, a reconnect logs in
 * again, and synchronization unlocks and resumes it.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class BookView : MonoBehaviour
{

    [SerializeField]
    private UIPanelManager panels;

    /// <summary>
    /// Indexed by page number: 0 skills, 1 recipes, 2 quests, 3 medals, matching the panel names
    /// below.
    /// </summary>
    [SerializeField]
    private UIRadioBtn[] buttons;



    protected void SelectSkillsPage()
    {
        panels.BringIn("00-Skills");
        buttons[0].Value = true;
    }

    protected void SelectRecipesPage()
    {
        panels.BringIn("01-Recepies");
        buttons[1].Value = true;
    }

    protected void SelectQuestsPage()
    {
        panels.BringIn("02-Quests");
        buttons[2].Value = true;
    }

    protected void SelectMedalsPage()
    {
        panels.BringIn("03-Medals");
        buttons[3].Value = true;
    }


    private void Start()
    {
        // Releases the lock that ShowBook set before loading this scene.
        ScreenLocker.Unlock();

        int page = PlayerPrefs.GetInt("BookPage", 0);

        // Deleting the key makes a later plain ShowBook open the skills page, since the default
        // read is 0.
        PlayerPrefs.DeleteKey("BookPage");

        // A stored value outside 0 to 3 matches no case, and then no page is selected.
        switch (page)
        {
            case 0:
                SelectSkillsPage();
                break;

            case 1:
                SelectRecipesPage();
                break;

            case 2:
                SelectQuestsPage();
                break;

            case 3:
                SelectMedalsPage();
                break;
        }
    }

    private void OnEnable()
    {
        PhotonServer.ServerConnected += PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected += PhotonServer_ServerDisconnected;
        PhotonServer.ClientSynchronized += PhotonServer_ClientSynchronized;
    }

    private void OnDisable()
    {
        PhotonServer.ServerConnected -= PhotonServer_ServerConnected;
        PhotonServer.ServerDisconnected -= PhotonServer_ServerDisconnected;
        PhotonServer.ClientSynchronized -= PhotonServer_ClientSynchronized;
    }



    private void PhotonServer_ServerDisconnected(object sender, System.EventArgs e)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleServerDisconnected in Location: Book");

        ScreenLocker.Lock(LocalizedData.GetString("Scene.Common.ConnectingToServer"));
        Game.Pause();
    }

    private void PhotonServer_ServerConnected(object sender, System.EventArgs e)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleServerConnected in Location: Book");
        // Reconnecting alone does not unlock; the screen stays locked until ClientSynchronized
        // arrives.
        PhotonServer.Instance.GetStrategy<AuthenticationStrategy>().ReLogin();
    }

    private void PhotonServer_ClientSynchronized(object sender, System.EventArgs e)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "HandleClientSynchronized in Location: Book");
        ScreenLocker.Unlock();
        Game.Resume();
    }

    protected void CloseBook()
    {
        ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
        // Goes back to the scene named after the current location.
        LevelLoader.LoadLevel(Game.CurrentLocation.Name.ToString());
    }

    public static void ShowBook()
    {
        ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
        LevelLoader.LoadLevel("Book");
    }

    public static void ShowBook(int page)
    {
        ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
                
        // Out-of-range pages, for example 5 or -1, become 0 and are logged, so Start always finds
        // a valid index.
        if (page < 0 || page > 3)
        {
            page = 0;
            iPetLogger.LogWarning(iPetLogger.LogTypes.UI, "You are trying to show book with page that not exists");
        }

        PlayerPrefs.SetInt("BookPage", page);
        LevelLoader.LoadLevel("Book");
    }
}
