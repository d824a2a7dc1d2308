using System;
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

/// <summary>
/// Вид для лобби в арене.отображает выбранного противника и его пет
/// </summary>
public class ArenaLobbyView : MonoBehaviour
{
    public ArenaLobbyUserInfo enemy;//Противник, выбранный для арены
    public UIArenaController uiArenaController;//ссылка на КОНТРОЛЛЕР ЭКРАНА АРЕНЫ
    public SpriteText userName;
    public SpriteText level;
    public UIButton fightButton;//кнопка "драться"

    public int lastPageIndex;
    public int lastEnemyIndex;

    private List<ArenaLobbyUserInfo> friendList;
    private List<ArenaLobbyUserInfo> enemyList;
    private GameObject avatarInstance;
    private string prefabName;

    public void OnEnable()
    {
        CommonAuthorisedStrategy.EnemyReceived += CommonAuthorisedStrategy_EnemyReceived;
        BattleStrategy.BattleConfirmed += BattleStrategy_BattleConfirmed;
        BattleStrategy.BattleRejected += BattleStrategy_BattleRejected;
    }

    public void OnDisable()
    {
        CommonAuthorisedStrategy.EnemyReceived -= CommonAuthorisedStrategy_EnemyReceived;
        BattleStrategy.BattleConfirmed -= BattleStrategy_BattleConfirmed;
        BattleStrategy.BattleRejected -= BattleStrategy_BattleRejected;
    }

    /// <summary>
    /// Получить следующего противника из списка врагов на арене, отосланного сервером. Если такого показать 
    /// арена пустая или вражеских персонажей не осталось, присылается новый список врагов то обновление флагов
    /// провекти и индекса показанного противника происходит в CommonAuthorisedStrategy_EnemyReceived
    /// </summary>
    public void GetNextUser()
    {
        //если уже был запрос у сервера
        if (enemyList != null)
        {
            //если список врагов не пустой
            if (enemyList.Count > 0)
            {
                //если индекс текущего выбранного врага не показывает на конец списка, то обновить индекс врага
                if (lastEnemyIndex < enemyList.Count - 1)
                {
                    // Steps to the next enemy in the current page without asking the server.
                    lastEnemyIndex++;
                    SetFoundUser(lastEnemyIndex);
                }
                    //если индекс текущено выбранного врага показывает на конец листа, то обновить список всрагов 
                    //и установить индекс на начало списка
                else
                {
                    // At the end of the page the index goes back to 0 and the next page is
                    // requested; the enemy shown is updated in
                    // CommonAuthorisedStrategy_EnemyReceived.
                    lastEnemyIndex = 0;
                    // Pages hold 10 enemies; this size must match the < 10 check in
                    // CommonAuthorisedStrategy_EnemyReceived.
                    BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<CommonAuthorisedStrategy>().FindEnemy(lastPageIndex, 10);
                }
            }
                //если список враг пуст, то обновить его
            else
            {
                BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<CommonAuthorisedStrategy>().FindEnemy(lastPageIndex, 10);
            }
        }
        //если запросов на список врагов еще не было, сделать такой запрос
        else
        {
            BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<CommonAuthorisedStrategy>().FindEnemy(lastPageIndex, 10);
        }
    }

    private void BattleStrategy_BattleConfirmed(object sender, EventArgs e)
    {
        //разблокировать кнопку драться, если бой утвержден
        fightButton.controlIsEnabled = true;
    }

    private void BattleStrategy_BattleRejected(object sender, EventArgs e)
    {
        //разблокировать кнопку драться
        fightButton.controlIsEnabled = true;
    }

    /// <summary>
    /// Установить противника и его пета в соответствии с данными, полученными с сервера. Если данные пусты, 
    /// обнултить поля имени и уровня, установить индекс листа  в 0, обновить отображаемого противника
    /// </summary>
    /// <param name="e"></param>
    private void CommonAuthorisedStrategy_EnemyReceived(object sender, EnemyReceivedEventArgs e)
    {
        // The list is replaced even when it is null or empty, so GetNextUser will request again.
        enemyList = e.Enemys;

        //если список врагов пришел не пустым
        if (e.Enemys != null && e.Enemys.Count > 0)
        {
            //устанавить данные на вид
            SetFoundUser(0);
            //если врагов менее 10 то индекс запроса страницы с врагами для арены нужно установить в 0, иначе увеличить его
            if (e.Enemys.Count < 10)
            {
                // A short page is treated as the last one, so paging wraps back to page 0.
                this.lastPageIndex = 0;
            }
            else
            {
                this.lastPageIndex++;
            }

        }
        else if (lastPageIndex > 0)
        {
            // A page past the last full one: paging restarts at page 0.
            lastPageIndex = 0;
            GetNextUser();
        }
            //если врагов нет, то обнулить данные на виде
        else
        {
            // With no enemies, paging also restarts at 0.
            lastPageIndex = 0;
            SetNotFoundUser();
        }
    }

    /// <summary>
    /// Записать найденного пользователя в поля и обновить для него аватар и кнопку "драться"
    /// </summary>
    /// <param name="enemyIndex"> индекс противника в списке врагов</param>
    private void SetFoundUser(int enemyIndex)
    {
        enemy = enemyList[enemyIndex];
        userName.Text = enemy.Name;
        level.Text = enemy.Level.ToString();
        // The avatar is reloaded only when the derived prefab name changes.
        SetAvatar(enemy.Level, enemy.Genom);
        fightButton.controlIsEnabled = true;
    }

    /// <summary>
    /// Очистит поля имени и уровня питомца и удалить аватар противника
    /// </summary>
    private void SetNotFoundUser()
    {
        userName.Text = LocalizedData.GetString("Code.ArenaLobbyView.NoPlayersOnline");
        level.Text = string.Empty;
        if (avatarInstance != null)
        {
            // prefabName is cleared so that the next enemy always gets a fresh avatar.
            Destroy(avatarInstance);
        }
        prefabName = null;
        fightButton.controlIsEnabled = false;
    }

    /// <summary>
    /// Установить пету противника внешний вид в соответствии с его возрастом и геномом и удалить дефолтный
    /// </summary>
    /// <param name="petLevel">уровень</param>
    /// <param name="petGenome">геном</param>
    private void SetAvatar(int petLevel, string petGenome)
    {
        //высчитать возраст пета
        Age petAge = (Age)((petLevel - 1) / 10);
        //создать из генома пета и его возраста имя префаба для загрузки
        string prefabName = ConvertGenomToPrefabname(petGenome, petAge);

        //если префаб, загруженный сейчас отличается от старого
        if (this.prefabName != prefabName)
        {
            //уничтожить старый аватар
            Destroy(avatarInstance);
            //загрузить из папки Resources префаб аватара выбранного питомца
            GameObject avatarResource = Resources.Load("Arena/PetsAvatar/" + prefabName) as GameObject;
            if (avatarResource != null)
            {
                avatarInstance = (GameObject)Instantiate(avatarResource);
            }
        }

        // Stored even when loading fails, so the same name is not tried again.
        this.prefabName = prefabName;
    }
    /// <summary>
    /// Создать имя префаба в зависимости от возраста и пола пета
    /// </summary>
    /// <param name="genome">геном пета</param>
    /// <returns>строчку, указвающую на имя префаба</returns>
    private string ConvertGenomToPrefabname(string genome, Age age)
    {
        string returnValue = string.Empty;
        // The genome must contain at least three '_'-separated parts: index 1 is the sex and index
        // 2 the color variant. Unknown codes add nothing, so for example "x_1_0" gives "Female"
        // followed by "Pink" and the age.
        string[] param = genome.Split('_');
        switch(param[1])
        {
            //male
            case "0":
                returnValue += "Male";
                
                switch(param[2])
                {
                    //black 
                    case "0":
                        returnValue += "Dark";
                        break;
                    //green ,yellow-green
                    case "1":
                        returnValue += "Green";
                        break;
                }
                break;
                //female 
            case "1":
                returnValue += "Female";
                switch (param[2])
                {
                    //pink-blue
                    case "0":
                        returnValue += "Pink";
                        break;
                        //pink-green
                    case "1":
                        returnValue += "Green";
                        break;
                }
                break;
        }
        returnValue += age.ToString();
        return returnValue;
    }


}
