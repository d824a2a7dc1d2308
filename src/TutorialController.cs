/*
 * Builds and shows in-game help pages for each scene and records, per user, which scenes' help has
 * been opened. createTexts fills Tutorial with pages for a scene name by picking entries from
 * three parallel 28-entry tables (prefabs, titles, texts) by a shared index. ShowCurrentPage
 * renders Tutorial[tutorialPage] into the text, title and picture objects, and PrevPage and
 * NextPage step the page. The seen-state is a string of '0'/'1' characters with one position per
 * scene from ConfigPosBySceneName, read from and written to PlayerPrefs under a key containing the
 * user ID. The help button is a child named "tutorial_btn" that DestroyTutorial keeps, and
 * recreates when no reference to it is held.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One help page: the resource path of its picture prefab (empty means a text-only page), the title
/// and body text, and the resource paths of animation prefabs placed on the picture, where a
/// string.Empty entry means no animation.
/// </summary>
[System.Serializable]
public class TutorialObject
{
    public string Prefab;
    public string[] PrefabAnimation;
    public string Title;
    public string Text;

    public TutorialObject(string prefab, string title, string text, string[] animation)
    {
        this.Prefab = prefab;
        this.Title = title;
        this.Text = text;
        this.PrefabAnimation = animation;
    }
}

public class TutorialController : MonoBehaviour 
{            
    public GameObject Background;
    public GameObject TutorialBtn;
    public GameObject TutorialPrefab;
    public GameObject TutorialPrefabAnimation;
    public Camera RenderCamera;
    /// <summary>
    /// Page titles; index i here belongs with texts[i] and prefabs[i]. Entry 19 is empty, so the
    /// battle page used in Arena and Tower shows only its page counter as a title, e.g. " (2/2)".
    /// </summary>
    private static readonly string[] titles = new string[] 
    {
        "Круг опыта",
        "Полоса энергии",
        "Золото (деньги)",
        "Лирк",
        "Выход",

        "Нижний инвентарь",
        "Обстановка",
        "Инвентарь брони",
        "Характеристики",
        "Медали",
        "Рецепты",

        "Магазин",
        "Описания и покупка",

        "Лаборатория",
        "Производство",

        "Список рецептов",

        "Стол",

        "Мини-игра",

        "Арена",
        "", // do not delete! yes, boy
        "Башня",

        "Выбор противника",
        "Город",

        "Город",
        "Тренировка",

        "Тренировка",
        "Мини-игра",

        "Окно персонажа"

    };

   
    /// <summary>
    /// Page bodies, parallel to titles and prefabs by index; inserting or removing an entry here
    /// shifts every index used in createTexts.
    /// </summary>
    private static readonly string[] texts = new string[] 
    {
        "За бои на арене, убийство монстров и мини-игру Лир получает опыт. Опыт нужен для получения новых уровней. Чем выше уровень вашего Лира - тем он сильнее. С каждым новым уровнем Лир изучает новые навыки и может надевать более мощную экипировку.",
        "Энергия вашего Лира тратится на различные действия в игре: бои на арене и с монстрами, мини-игру, создание предметов.  Максимальный запас энергии вы можете увеличить, получая медали. Со временем энергия восстанавливается сама, но вы можете восстановить ее запас быстрее, покупая еду для вашего Лира в магазине.",
        "Вы получаете золото за победы над монстрами и мини-игру. Золото можно потратить в Магазине на броню, ресурсы, эликсиры и прочие необходимые Лиру вещи. Кроме того, золото понадобится Лиру для изучения новых навыков.",
        "Лирк - родная валюта Лиров с их планеты. За Лирк можно купить уникальные и редкие предметы. Лирки можно заработать, получая медали, или приобрести за реальные деньги. Чтобы купить Лирки, нажмите на кнопку «+» или перейдите в здание \"Банк\" на карте города.",
        "Эта кнопка возвращает вас на карту города или к предыдущему экрану.",

        "Инвентарь для ресурсов, еды и мебели для комнаты. Здесь хранятся все вещи Лира, кроме брони и бижутерии. Еду можно использовать, перетащив её на Лира.",
        "Предметы мебели можно расставить по комнате, перетащив их на соответствующие места. Каждый предмет, установленный в комнате, повышает характеристики Лира.",
        "Это ваш рюкзак с броней и бижутерией. Каждый надетый предмет повышает характеристики Лира. Перетащите предмет в один из четырех слотов, и вы наденете его на Лира. Если вы не можете надеть этот предмет прямо сейчас, слот будет подсвечен красным.",
        "Количество здоровья влияет на выживаемость в бою, защита - на сопротивляемость атакам, атака - на силу урона. В строке опыта вы видите, сколько очков осталось набрать для получения следующего уровня.",
        "Нажмите на эту кнопку, чтобы увидеть список ваших медалей - как уже заработанных вами, так и ждущих вас в будущем. Каждая медаль добавляет бонусы к характеристикам Лира. Вы можете заработать медали в игре или купить за Лирки.",
        "Нажмите на эту кнопку, чтобы увидеть список изученных вами рецептов.",

        "В Магазине вы можете купить броню для вашего Лира, некоторые виды ресурсов, рецепты для создания вещей, еду и предметы мебели для комнаты Лира. Предметы разбиты по категориям, вы можете переключаться между ними в левой части экрана.",
        "Чтобы купить предмет, нажмите на его иконку. В нижней части экрана вы увидите описание предмета и его стоимость. Для покупки нажмите кнопку \"купить\".",

        "Из Лаборатории вы можете попасть в раздел создания вещей, то есть, производства, или в мини-игру.",
        "Здесь можно создавать броню, эликсиры и ресурсы. Для создания вам понадобится рецепт, который можно приобрести в Магазине, получить в бою или узнать, экспериметируя с совмещением разных предметов. Изучить полученный рецепт можно в локации Мой дом, перетащив рецепт на вашего Лира.",

        "Это список изученных вами рецептов. Чтобы открыть этот список, нажмите на кнопку \"рецепты\" в левом верхнем углу экрана.",

        "Перетащите на стол нужные ресурсы и совместите их друг с другом, чтобы создать новый предмет. Вы можете изучить новые рецепты, экспериментируя с соединением разных ресурсов!",

        "В мини-игре вы за ограниченное время собираете камни магической энергии, выставляя их по три в ряд. Нажмите \"Старт\", чтобы начать игру.",
        
        "На Арене вы сражаетесь с другими игроками. Чтобы выбрать соперника, нажмите на кнопку с перекрещенными мечами. Ваш рейтинг увеличивается с каждой победой, и уменьшается с каждым поражением. За первое место в дневном или месячном рейтинге вы получаете ценный предмет!",
        "Чтобы нанести урон сопернику, собирайте черепа по три в ряд. Используйте изученные навыки и эликсиры для мастерских побед! Чтобы использовать навык, нужна магическая энергия, которую вы накапливаете, собирая по три в ряд камни одного цвета. ",
        
        "В Башне вы сражаетесь с монстрами и за каждую победу получаете золото и, с некоторой вероятностью, ценные предметы или ресурсы. Чтобы нанести урон монстру, собирайте черепа по три в ряд. Будьте сильнее самых злобных монстров, вовремя используя навыки и эликсиры!",
        "Нажимайте «Вверх» или  «Вниз», чтобы переходить по этажам башни. Осторожно! Чем выше живет монстр, тем он сильнее. Для начала боя нажмите на кнопку с перекрещенными мечами или на самого монстра.",

        "Карта города нужна, чтобы перемещаться между разными зданиями. Нажмите на название интересующего вас дома, чтобы войти внутрь. \"Мой дом\" - дом вашего Лира, тут он ест, отдыхает и изучает новые рецепты. ",
        "В Тренировочном зале - изучает новые умения. В Лаборатории добывает ресурсы и создает новые предметы. На Арене Лиры сражаются друг с другом, а в Башне - с монстрами. В Банке продаются Лирки и золото. В Магазине - броня, ресурсы и еда.",

        "Здесь вы можете за золотые монеты обучить Лира новым навыкам, которые он сможет применять в бою. С каждым новым уровнем Лир может изучать новые умения и улучшать старые. Если вы  можете прямо сейчас изучить или улучшить навык, на его иконке вы увидите стрелку \"вверх\".",
        "Нажмите на иконку навыка, и внизу экрана появится его подробное описание и количество камней магической энергии, которое надо собрать в бою, чтобы использовать этот навык. Для того, чтобы выучить навык, нажмите на кнопку \"изучить\" под описанием.",
        
        "В награду за мини-игру вы получаете золото или ресурсы. По количеству набранных очков в мини-игре формируются дневной и месячный рейтинги.",

        "Нажмите на эту иконку, чтобы надеть на Лира броню и посмотреть его характеристики, полученные награды и список изученных рецептов.",
    };

    /// <summary>
    /// Resource paths for Resources.Load, parallel to titles. The empty entry at index 13 (the Lab
    /// opening page) makes ShowCurrentPage skip the picture and pin the text to the top marker.
    /// Some pages share one prefab, e.g. 11 and 12 both use the shop picture.
    /// </summary>
    private static readonly string[] prefabs = new string[]
    {
      "Tutorial/tutorial_petstat_exp",
      "Tutorial/tutorial_petstat_energy",
      "Tutorial/tutorial_money",
      "Tutorial/tutorial_lirs",
      "Tutorial/tutorial_exit",
      
      "Tutorial/tutorial_house_apple",
      "Tutorial/tutorial_house_mount",
      "Tutorial/tutorial_rig",
      "Tutorial/tutorial_rig_stats",
      "Tutorial/tutorial_rig_medals",
      "Tutorial/tutorial_rig_recipes",
      
      "Tutorial/tutorial_shop",
      "Tutorial/tutorial_shop",
      
      "",
      "Tutorial/tutorial_lab_craft",
      "Tutorial/tutorial_craft_recipes",
      
      "Tutorial/tutorial_craft",
      
      "Tutorial/tutorial_minigame",
      
      "Tutorial/tutorial_arena_pvp",
      "Tutorial/tutorial_battle",
      "Tutorial/tutorial_tower",
      
      "Tutorial/tutorial_tower",
      "Tutorial/tutorial_map",
      
      "Tutorial/tutorial_map",
      "Tutorial/tutorial_skils",
	  
      "Tutorial/tutorial_skils",
      "Tutorial/tutorial_lab_minigame",
      
      "Tutorial/tutorial_house_rig",
    };

    /// <summary>
    /// Animation prefab paths, each of which must carry a TutorialAnimation component. A path
    /// ending in "_b" makes ShowCurrentPage run its animation from pos2 to pos1 instead of from
    /// pos1 to pos2.
    /// </summary>
    private static readonly string[] prefabs_a = new string[]
    {
        "Tutorial/tutorial_battle_a",
        "Tutorial/tutorial_battle_b",
        "Tutorial/tutorial_craft_a",
        "Tutorial/tutorial_house_apple_a",
        "Tutorial/tutorial_house_mount_a",
        "Tutorial/tutorial_minigame_a",
        "Tutorial/tutorial_minigame_b",
        "Tutorial/tutorial_rig_a"
    };
    
    /// <summary>
    /// Scene names as reported by Application.loadedLevelName; they select pages in createTexts and
    /// status positions in ConfigPosBySceneName.
    /// </summary>
    private const string SceneNameMap = "Map";
    private const string SceneNameHouse = "House_Room00";
    private const string SceneNameLab = "Lab";
    private const string SceneNameMiniGame = "LabMiniGame";
    private const string SceneNameCraft = "LabCraft";
    private const string SceneNameShop = "Shop";
    private const string SceneNameTraining = "Training";
    private const string SceneNameArena = "Arena";
    private const string SceneNameTower = "Tower";
    private const string SceneNameRig = "Rig";
    private const int tutorialCount_House = 3;
    /// <summary>
    /// Status used when nothing is stored for the user: ten '0' characters, so every scene starts
    /// unseen. ConfigPosBySceneName uses positions 0 to 8.
    /// </summary>
    private const string defaultTutorialsStatus = "0000000000";

    /// <summary>
    /// Pages of the current scene, set by createTexts and indexed by tutorialPage.
    /// </summary>
    private  TutorialObject[] Tutorial;

    /// <summary>
    /// In-memory copy of the '0'/'1' seen string; SetCurentTutorialStatus changes it and only
    /// SetTutorialsStatus persists it.
    /// </summary>
    private  string tutorialsStatus;
    /// <summary>
    /// While true, OnTutorialTap ignores taps, so the open help stays on screen.
    /// </summary>
    private  bool screenLock = false;
    UIButton tutorial_btn;
    /// <summary>
    /// Last width passed to resize_tutorial; ShowCurrentPage derives the text wrap width from it.
    /// </summary>
    float text_width;
    SpriteText tutorialText, tutorialTitle;
    GameObject tutorialGO;
    /// <summary>
    /// Marker objects that place the text: at the top one when a page has no picture, at the bottom
    /// one when it does. The picture itself is placed relative to the top marker.
    /// </summary>
    GameObject tutorialTextPossTop, tutorialTextPossBottom;
    GameObject tutorialImage;
    /// <summary>
    /// Last animation object created for the page. Earlier ones on the same page are also children
    /// of tutorialImage and are destroyed together with it.
    /// </summary>
    GameObject tutorialImage_a;
    UIButton tutorialImageUI;
    /// <summary>
    /// Zero-based index into Tutorial; it is shown to the player as tutorialPage + 1.
    /// </summary>
    int tutorialPage = 0;
    
    /// <summary>
    /// Handlers are attached here and removed in OnDisable, so the static events do not call a
    /// disabled controller.
    /// </summary>
    void OnEnable()
    {
        UIRiggingViewController.RiggingShow += UiRiggingViewControllerOnRiggingShow;
        UIRiggingViewController.RiggingClose += UiRiggingViewControllerOnRiggingClose;
    }

    void OnDisable()
    {
        UIRiggingViewController.RiggingShow -= UiRiggingViewControllerOnRiggingShow;
        UIRiggingViewController.RiggingClose -= UiRiggingViewControllerOnRiggingClose;
    }

	// Use this for initialization
	void Start () {

	}

    /// <summary>
    /// Replaces Tutorial with the pages for scene. The Rig scene and the empty name give no pages,
    /// and a name matching no case leaves Tutorial as it was (null before any call). Example:
    /// "Tower" yields three pages from table indexes 20, 21 and 19, the last one reusing the battle
    /// page with both battle animations.
    /// </summary>
    private void  createTexts(string scene)
    {
        // One-item array holding string.Empty, shared by every page without animation;
        // ShowCurrentPage skips empty entries.
        string[] noAnimation = new string[] { string.Empty };

        switch(scene)
        {
            case "": { Tutorial = new TutorialObject[0]; break; }
            case SceneNameMap: 
                {
                    Tutorial = new TutorialObject[2]
                    {
                        new TutorialObject(prefabs[22], titles[22], texts[22], noAnimation),
                        new TutorialObject(prefabs[23], titles[23], texts[23], noAnimation),
                    };
                break; 
                }

            case SceneNameHouse:
                {
                    // The House pages are not in table order: entry 27 (the character window)
                    // comes eighth, between entries 6 and 7.
                    Tutorial = new TutorialObject[12]
                    {                        
                        new TutorialObject(prefabs[0], titles[0], texts[0], noAnimation),
                        new TutorialObject(prefabs[1], titles[1], texts[1], noAnimation),
                        new TutorialObject(prefabs[2], titles[2], texts[2], noAnimation),
                        new TutorialObject(prefabs[3], titles[3], texts[3], noAnimation),
                        new TutorialObject(prefabs[4], titles[4], texts[4], noAnimation),
                        
                        new TutorialObject(prefabs[5], titles[5], texts[5], new string[] {prefabs_a[3]}),
                        new TutorialObject(prefabs[6], titles[6], texts[6], new string[] {prefabs_a[4]}),
                        new TutorialObject(prefabs[27], titles[27], texts[27], noAnimation),
                        new TutorialObject(prefabs[7], titles[7], texts[7], new string[] {prefabs_a[7]}),
                        new TutorialObject(prefabs[8], titles[8], texts[8], noAnimation),
                        new TutorialObject(prefabs[9], titles[9], texts[9], noAnimation),
                        new TutorialObject(prefabs[10], titles[10], texts[10], noAnimation),
                    };
                    break;
                }
             case SceneNameRig:
                 {
                     Tutorial = new TutorialObject[0];
                     break;
                 }
             case SceneNameArena:
                 {
                     Tutorial = new TutorialObject[2]
                     {
                         new TutorialObject(prefabs[18], titles[18], texts[18], noAnimation),
                         new TutorialObject(prefabs[19], titles[19], texts[19], new string[] {prefabs_a[0], prefabs_a[1]}),
                     };   break;     
                 }

            case SceneNameTower:
                {
                    Tutorial = new TutorialObject[3]
                    {
                        new TutorialObject(prefabs[20], titles[20], texts[20], noAnimation),
                        new TutorialObject(prefabs[21], titles[21], texts[21], noAnimation),
                        new TutorialObject(prefabs[19], titles[19], texts[19], new string[] {prefabs_a[0], prefabs_a[1]}),
                    };   break;     
                }

            case SceneNameLab:
                {
                    Tutorial = new TutorialObject[3]
                    {
                        new TutorialObject(prefabs[13], titles[13], texts[13], noAnimation),
                        new TutorialObject(prefabs[26], titles[26], texts[26], noAnimation),
                        new TutorialObject(prefabs[14], titles[14], texts[14], noAnimation),
                    };   break;     
                }

            case SceneNameMiniGame:
                {
                    Tutorial = new TutorialObject[1]
                    {
                        new TutorialObject(prefabs[17], titles[17], texts[17], new string[] {prefabs_a[5], prefabs_a[6]}),
                    };   break;     
                }

            case SceneNameCraft:
                {
                    Tutorial = new TutorialObject[2]
                    {
                        new TutorialObject(prefabs[16], titles[16], texts[16], new string[] {prefabs_a[2]}),
                        new TutorialObject(prefabs[15], titles[15], texts[15], noAnimation),
                    };   break;     
                }

            case SceneNameShop:
                {
                    Tutorial = new TutorialObject[2]
                    {
                        new TutorialObject(prefabs[11], titles[11], texts[11], noAnimation),
                        new TutorialObject(prefabs[12], titles[12], texts[12], noAnimation),
                    };
                    break;
                }

            case SceneNameTraining:
                {
                    Tutorial = new TutorialObject[2]
                    {
                        new TutorialObject(prefabs[24], titles[24], texts[24], noAnimation),
                        new TutorialObject(prefabs[25], titles[25], texts[25], noAnimation),
                    };
                    break;
                }
        }
    }

    void UiRiggingViewControllerOnRiggingShow(object sender, System.EventArgs eventArgs)
    {
    }

    void UiRiggingViewControllerOnRiggingClose(object sender, System.EventArgs eventArgs)
    {
    }

    /// <summary>
    /// Invoked by name from the help button's UIButton, which CreateTutorialBtn wires up.
    /// </summary>
    void OnTutorialBtnTap()
    {
        CreateTutorial();
        // The stored status is loaded, the current scene is marked as seen in it and it is stored
        // again.
        tutorialsStatus = GetTutorialsStatus();
        SetCurentTutorialStatus(true);
        SetTutorialsStatus(this.tutorialsStatus);
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// A tap on the open help closes it unless screenLock is set. The click sound plays only when
    /// the help actually closes.
    /// </summary>
    void OnTutorialTap()
    {
        if (this.screenLock)
            return;
        

        DestroyTutorial();
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Removes every child of this object except the one named "tutorial_btn", recreates the button
    /// when no reference to it is held, and drops the references to the text objects and markers.
    /// </summary>
    private void DestroyTutorial()
    {
        for (int i = base.transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i).gameObject;

            // This must match the name CreateTutorialBtn assigns; if the two differ, the button is
            // destroyed along with the pages.
            if (child.name != "tutorial_btn")
                Destroy(child);  
        }

        if (tutorial_btn == null)
        {
            CreateTutorialBtn();
        }

        tutorialText = null;
        tutorialTitle = null;
        tutorialTextPossTop = null;
        tutorialTextPossBottom = null;
    }

    /// <summary>
    /// Spawns the help button from TutorialBtn as a child of this object, names it so that
    /// DestroyTutorial spares it, and routes its tap to OnTutorialBtnTap.
    /// </summary>
    public void CreateTutorialBtn()
    {     
        var tutorialButton = (GameObject) Instantiate(TutorialBtn);  
        tutorialButton.transform.parent = base.transform;
        tutorialButton.name = "tutorial_btn";
        var uiButton = tutorialButton.GetComponent<UIButton>();
        uiButton.scriptWithMethodToInvoke = this;
        // The method is given by name, so renaming OnTutorialBtnTap also requires changing this
        // string.
        uiButton.methodToInvoke = "OnTutorialBtnTap";
        tutorial_btn = uiButton;
        tutorialButton.transform.position = base.transform.position;

        // Keeps the local x and y that follow from the controller's world position and sets the
        // local z to 500.
        tutorialButton.transform.localPosition = new Vector3(tutorialButton.transform.localPosition.x,
                                                             tutorialButton.transform.localPosition.y,
                                                             500);
    }

    void CreateTutorial()
    {
        
    }

    /// <summary>
    /// Stores the new width for later pages and lays out the current page's text again. The wrap
    /// width is 88% of newWidth, e.g. 500 gives 500 - 60 = 440. The anchor and position depend on
    /// whether the page has a picture. Tutorial, tutorialText and both markers must exist when this
    /// runs.
    /// </summary>
    void resize_tutorial(float newWidth, float newHeight, SpriteRoot sprite)
    {
        text_width = newWidth;
        tutorialText.maxWidth = newWidth - (newWidth * 12 / 100);
        tutorialText.Text = Tutorial[tutorialPage].Text;

        if (Tutorial[tutorialPage].Prefab == string.Empty)
        {
            tutorialText.Anchor = SpriteText.Anchor_Pos.Upper_Center;
            tutorialText.transform.position = tutorialTextPossTop.transform.position;
        }
        else
        {
            tutorialText.Anchor = SpriteText.Anchor_Pos.Lower_Center;
            tutorialText.transform.position = tutorialTextPossBottom.transform.position;
        }
        tutorialText.maxWidth = newWidth - (newWidth * 12 / 100);
        tutorialText.Text = Tutorial[tutorialPage].Text;
    }

    /// <summary>
    /// Steps back one page unless already on the first; the click sound plays even when the page
    /// does not change.
    /// </summary>
    void PrevPage()
    {
        if (tutorialPage > 0)
        {
            tutorialPage--;
            ShowCurrentPage();
        }
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Steps forward unless on the last page; with three pages, index 2 stays where it is.
    /// </summary>
    void NextPage()
    {
        if (tutorialPage < Tutorial.Length - 1)
        {
            tutorialPage++;
            ShowCurrentPage();
        }
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Renders Tutorial[tutorialPage]. It destroys the previous picture and animation, places the
    /// text according to whether the page has a picture, loads and positions the picture and its
    /// animations, then fills in the text and title. tutorialText, both markers and text_width must
    /// be set first.
    /// </summary>
    void ShowCurrentPage()
    {
        // Same 88% wrap rule as resize_tutorial, based on the stored width.
        tutorialText.maxWidth = text_width - (text_width * 12 / 100);

        if (tutorialPage <= Tutorial.Length - 1)
        {
            if (tutorialImage != null)
            {
                // Destroying the picture also removes every animation object parented to it.
                Destroy(tutorialImage);
            }

            if (tutorialImage_a != null)
            {
                Destroy(tutorialImage_a);
            }

            if (Tutorial[tutorialPage].Prefab == string.Empty)
            {
                tutorialText.Anchor = SpriteText.Anchor_Pos.Upper_Center;
                tutorialText.transform.position = tutorialTextPossTop.transform.position;
            }
            else
            {
                tutorialText.Anchor = SpriteText.Anchor_Pos.Lower_Center;
                tutorialText.transform.position = tutorialTextPossBottom.transform.position;

                // The path comes from the prefabs table. The prefab root must have a UIButton,
                // because its height is used to place the picture.
                tutorialImage = (GameObject)Instantiate(Resources.Load(Tutorial[tutorialPage].Prefab));
                UIButton uiButton = tutorialImage.GetComponent<UIButton>();
                tutorialImage.transform.parent = base.transform;
                // Places the picture's y one sixth of the button height below the top marker (y -
                // h/2 + h/3). For example, a height of 120 gives y - 60 + 40 = y - 20.
                tutorialImage.transform.position = new Vector3(tutorialTextPossTop.transform.position.x, tutorialTextPossTop.transform.position.y - uiButton.height / 2 + uiButton.height / 3, tutorialTextPossTop.transform.position.z);

                // animation
                foreach (string prefab_a in Tutorial[tutorialPage].PrefabAnimation)
                {
                    if (prefab_a != string.Empty)
                    {
                        // The picture prefab must contain children named "pos1" and "pos2", which
                        // mark the two ends of the animation path.
                        Vector3 pos_1 = tutorialImage.transform.FindChild("pos1").position;
                        Vector3 pos_2 = tutorialImage.transform.FindChild("pos2").position;

                        tutorialImage_a = (GameObject)Instantiate(Resources.Load(prefab_a));
                        // Parented to the picture, so it is removed when the picture is destroyed.
                        tutorialImage_a.transform.parent = tutorialImage.transform;
                        tutorialImage_a.transform.position = pos_1;
                        TutorialAnimation anim = tutorialImage_a.GetComponent<TutorialAnimation>();

                        // The last two characters of the path decide the direction of the
                        // animation.
                        string prefab_a_aux = prefab_a.Substring(prefab_a.Length - 2, 2);
                        if (prefab_a_aux == "_b")
                        {
                            // Reverse run; both ends are raised by 1 on z.
                            anim.pos_start = new Vector3(pos_2.x, pos_2.y, pos_2.z + 1);
                            anim.pos_end = new Vector3(pos_1.x, pos_1.y, pos_1.z + 1);
                        }
                        else
                        {
                            anim.pos_start = pos_1;
                            anim.pos_end = pos_2;
                        }

                        // Once enable is set, TutorialAnimation's Update starts the move and
                        // repeats it.
                        anim.enable = true;
                    }
                }
            }

            if (tutorialText != null)
            {
                tutorialText.Text = Tutorial[tutorialPage].Text;
            }
            
            if (tutorialTitle != null)
            {
                // Title followed by a one-based counter; for example, page index 1 of 3 gives
                // "Title (2/3)".
                tutorialTitle.Text = Tutorial[tutorialPage].Title + " (" + (tutorialPage + 1).ToString() + "/" + (Tutorial.Length).ToString() + ")";
            }
        }
    }

    /// <summary>
    /// Maps a scene name to its character position in the status string. Nine scenes use positions
    /// 0 to 8. Rig, the empty name and any other name give -1, which both status methods treat as
    /// having no position.
    /// </summary>
    private int ConfigPosBySceneName(string sceneName)
    {
        int pos = -1;

        switch (sceneName)
        {
            case "": { pos = -1; break; }
            case SceneNameMap: { pos = 0; break; }
            case SceneNameHouse: { pos = 1; break; }
            case SceneNameLab: { pos = 2; break; }
            case SceneNameCraft: { pos = 3; break; }
            case SceneNameShop: { pos = 4; break; }
            case SceneNameTraining: { pos = 5; break; }
            case SceneNameMiniGame: { pos = 6; break; }
            case SceneNameArena: { pos = 7; break; }
            case SceneNameTower: { pos = 8; break; }
        }

        return pos;
    }

    /// <summary>
    /// Returns str with the character at index replaced by newSymb, e.g. "0000000000", 2 and '1'
    /// give "0010000000". The index must lie inside str, or Remove throws.
    /// </summary>
    private string ReplaceCharInString(string str, int index, char newSymb)
    { 
        string _tutorialsStatus = str;
        _tutorialsStatus = _tutorialsStatus.Remove(index, 1);
        _tutorialsStatus = _tutorialsStatus.Insert(index, newSymb.ToString());

        return _tutorialsStatus; 
    }

    /// <summary>
    /// Sets the loaded scene's position in tutorialsStatus to '1' or '0', in memory only. Scenes
    /// with no position, or a string too short to contain the position, are left unchanged.
    /// tutorialsStatus must be loaded before this is called.
    /// </summary>
    private void SetCurentTutorialStatus(bool status)
    {
        int scenePos = ConfigPosBySceneName(Application.loadedLevelName);

        if (tutorialsStatus.Length > scenePos && scenePos >= 0)
        {
            if (!status)
            {
                tutorialsStatus = ReplaceCharInString(tutorialsStatus, scenePos, '0');
            }
            else
            {
                tutorialsStatus = ReplaceCharInString(tutorialsStatus, scenePos, '1');
            }
        }  
    }

    /// <summary>
    /// Reports whether StatusStr marks the loaded scene as seen. Any character other than '0'
    /// counts as seen. A scene with no position, or a string too short to contain it, counts as not
    /// seen.
    /// </summary>
    private bool GetCurentTutorialStatus(string StatusStr)
    {
        int scenePos = ConfigPosBySceneName(Application.loadedLevelName);

        if (StatusStr.Length > scenePos && scenePos >= 0)
        {
            if (StatusStr[scenePos] == '0')
            {
                return false;
            }
            else
            {
                return true;
            }
        }
   
        return false;
    }
    
    /// <summary>
    /// Stores the status under a key built from the user ID, so each account on the device keeps
    /// its own string.
    /// </summary>
    private void SetTutorialsStatus(string status)
    {
        PlayerPrefs.SetString("TutorialEnable_" + Game.UserInfo.ID, status);
    }

    /// <summary>
    /// Returns the stored string for the current user, or the all-unseen default when nothing has
    /// been saved.
    /// </summary>
    private string GetTutorialsStatus()
    {
        string result = string.Empty;

        if (PlayerPrefs.HasKey("TutorialEnable_" + Game.UserInfo.ID))
        {
            result = PlayerPrefs.GetString("TutorialEnable_" + Game.UserInfo.ID);
        }
        else
        {
            result = defaultTutorialsStatus;
        }

        return result;
    }
}
