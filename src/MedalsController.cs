using System;
using System.Collections.Generic;
using UnityEngine;
using games.BattleForNiria.Client.Networking;

/// <summary>
/// Контроллер медалей в лавке
/// </summary>
public class MedalsController : MonoBehaviour, IMedalsController
{
    /// <summary>
    /// Список слотов для расположения значков эффектов на информационном блоке
    /// </summary>
    [SerializeField] public Transform[] iconPositions;
    public Transform cache;
    public Transform redInfo;
    public Transform greenInfo;
    public Transform blueInfo;
    public Transform attackInfo;
    public Transform defenceInfo;
    public Transform healthInfo;
    public Transform energyInfo;
    public Transform realInfo;
    public Transform virtualInfo;
    public UIButton buyButton;
    public List<MedalType> medalCategories = new List<MedalType>();
    private int groupCount;
    [SerializeField] private int itemsInBlock = 3; //количество медалей в блоке
    private List<Medal> allMedals = new List<Medal>(); //все медали, полученные из конфига
    [SerializeField] private GameObject listItemPrefab;
    [SerializeField] private GameObject dividerPrefab;
    [SerializeField] private GameObject diamond;
    [SerializeField] private GameObject coin;
    [SerializeField] private UIScrollList scrollList;
    [SerializeField] private SpriteText nameLabel;
    [SerializeField] private SpriteText priceLabel;
    [SerializeField] private SpriteText descrLabel;
    private Medal selectedMedal;
    private List<MedalItemView> medalSlots = new List<MedalItemView>();
    private float scrollPosition;
    private List<ItemView> medalViews;

    // Use this for initialization
    protected void Start()
    {
        allMedals = MedalsFactory.GetAllMedals();
        FillMedalsList();
        HighlightFirstSlot();
    }

    protected void OnEnable()
    {
        // Subscribes on every enable and unsubscribes on disable, so the shop reacts to medal
        // purchases and cancellations only while visible; a missing unsubscribe would keep this
        // object alive through the static event.
        Game.MyPet.MedalEarned += MedalEarned;
        PurchaseManager.PurchaseCanceled += OnPurchaseCanceled;
    }

    protected void OnDisable()
    {
        Game.MyPet.MedalEarned -= MedalEarned;
        PurchaseManager.PurchaseCanceled -= OnPurchaseCanceled;
    }

    /// <summary>
    /// Отображает информацию о выбранной медали
    /// </summary>
    /// <param name="medal"></param>
    public void ShowMedalInfo(Medal medal)
    {
        selectedMedal = medal;
        //название медали
        nameLabel.Text = medal.Name;
        //ценник
        if (medal.Cost.Real > 0)
        {
            // A medal priced in real currency shows the diamond; any medal with Real of zero falls
            // back to the coin and the virtual price, even if that is also zero.
            diamond.SetActiveRecursively(true);
            coin.SetActiveRecursively(false);
            priceLabel.Text = medal.Cost.Real.ToString();
        } 
        else
        {
            diamond.SetActiveRecursively(false);
            coin.SetActiveRecursively(true);
            priceLabel.Text = medal.Cost.Virtual.ToString();
        }
        //описание медали
        descrLabel.Text = medal.Description;
        //отображает и "группирует" иконки с информацией о выбранной медали
        DisplayIconInformation(medal);

        //если у питомца есть выбранная медаль, то кнопка "Купить" недоступна
        if (Game.MyPet.HasMedal(medal.Id))
        {
            // An owned medal can never be rebought, so this check must stay ahead of the
            // prerequisite check.
            buyButton.controlIsEnabled = false;
        }
        //если у питомца нет медали, необходимой для покупки выбранной
        else if (!Game.MyPet.HasMedal(medal.RequiredMedalId) && !String.IsNullOrEmpty(medal.RequiredMedalId))
        {
            // A prerequisite applies only when RequiredMedalId is non-empty; an empty id means no
            // prerequisite, and the button stays enabled.
            buyButton.controlIsEnabled = false;
        }
        else
        {
            buyButton.controlIsEnabled = true;
        }

        //подсвечивает выбранный слот
        if (medalSlots != null)
        {
            // Exactly one slot is highlighted, matched by id rather than by reference, because the
            // medal passed in may be a different instance from the one bound to the slot.
            foreach (MedalItemView slot in medalSlots)
            {
                if (slot.Medal.Id == medal.Id)
                {
                    slot.Highlight(true);
                }
                else
                {
                    slot.Highlight(false);
                }
            }
        }
    }

    /// <summary>
    /// Иконка максимально правой колонки и верхней строки подсвечивается при начале работы контроллера
    /// </summary>
    private void HighlightFirstSlot()
    {
        // medalSlots is filled in category order, so slot 0 is the first medal of the first
        // category; with no medals nothing is selected and selectedMedal stays null.
        if (medalSlots.Count > 0)
        {
            ShowMedalInfo(medalSlots[0].Medal);
        }
    }

    /// <summary>
    /// В случае приобритения медали обновляет состояние каждой медали, 
    /// заново отображает выбранную медаль и разблокирует кнопку "купить"
    /// </summary>
    private void MedalEarned(object sender, EventArgs e)
    {
        // Slot states are refreshed before the info panel is redrawn, so the buy button reflects
        // the newly owned medal.
        UpdateMedalStates();
        ShowMedalInfo(selectedMedal);

        // The collider was turned off in BuyMedal to block double purchases; it is turned back on
        // here once the purchase completes.
        buyButton.collider.enabled = true;
    }

    /// <summary>
    /// Устанавливает состояние медалей на основании того, имеет ли питомец такую медаль
    /// </summary>
    private void UpdateMedalStates()
    {
        foreach (MedalItemView slot in medalSlots)
        {
            if (Game.MyPet != null)
            {
                slot.medalView.SetControlState(Game.MyPet.HasMedal(slot.Medal.Id)
                                    ? UIButton.CONTROL_STATE.NORMAL
                                    : UIButton.CONTROL_STATE.DISABLED);
            }
        }
    }


    /// <summary>
    /// отображает и "группирует" иконки с информацией о выбранной медали
    /// </summary>
    /// <param name="medal"> информация о выбранной медали</param>
    private void DisplayIconInformation(Medal medal)
    {
        // groupCount counts the iconPositions slots used for the current medal and must be reset
        // before any icon is placed again.
        groupCount = 0;
        // Every icon goes back to the cache first, so effects from a previously selected medal
        // never stay on screen.
        ResetIconsPosition();

        //При выборе медали все значки перемещаются в кэш, а потом заново распределяються по 
        //номенклатуре этого метода, причем сначала кладутся "статы", потом "камни" потом 
        //самоцветы рубин, сапфир, сердолик. Потом подписывается знак "+" и присваивается значение эффекта
        foreach (KeyValuePair<string, int> effect in medal.Effects)
        {
            // Zero-valued effects get no icon and take no slot, and unknown keys are ignored.
            // Icons fill slots in the dictionary's enumeration order.
            if (effect.Value != 0) //если медаль дает хоть какой-то эффект
            {
                switch (effect.Key)
                {
                    case "Health":
                        RemoveIconFromCache(healthInfo, effect.Value);
                        break;
                    case "Attack":
                        RemoveIconFromCache(attackInfo, effect.Value);
                        break;
                    case "Defence":
                        RemoveIconFromCache(defenceInfo, effect.Value);
                        break;
                    case "MaxEnergy":
                        RemoveIconFromCache(energyInfo, effect.Value);
                        break;
                    case "RedStones":
                        RemoveIconFromCache(redInfo, effect.Value);
                        break;
                    case "BlueStones":
                        RemoveIconFromCache(blueInfo, effect.Value);
                        break;
                    case "GreenStones":
                        RemoveIconFromCache(greenInfo, effect.Value);
                        break;
                    case "RealMoney":
                        RemoveIconFromCache(realInfo, effect.Value);
                        break;
                    case "VirtualMoney":
                        RemoveIconFromCache(virtualInfo, effect.Value);

                        break;
                }
            }
        }
    }

    /// <summary>
    /// перемещает все иконки в кеш
    /// </summary>
    private void ResetIconsPosition()
    {
        MoveIconToCahce(attackInfo);
        MoveIconToCahce(defenceInfo);
        MoveIconToCahce(energyInfo);
        MoveIconToCahce(healthInfo);
        MoveIconToCahce(redInfo);
        MoveIconToCahce(greenInfo);
        MoveIconToCahce(blueInfo);
        MoveIconToCahce(realInfo);
        MoveIconToCahce(virtualInfo);
    }

    /// <summary>
    /// перемещает иконку в кеш
    /// </summary>
    /// <param name="obj"></param>
    private void MoveIconToCahce(Transform obj)
    {
        // A parked icon sits at the cache origin; whatever hides it depends on the cache object.
        obj.parent = cache;
        obj.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Перемещает иконку по слотам в зависимости от того, сколько уже слотов занимают иконки
    /// </summary>
    /// <param name="obj">иконка с информацией об эффекте медали</param>
    private void RemoveIconFromCache(Transform obj, int value)
    {
        // Only four effect slots are used, whatever the length of iconPositions; any effects after
        // the fourth are logged and dropped.
        if (groupCount >= 4)
        {
            Debug.LogWarning("There is no enough slot's to display item's effects");
            return;
        }

        SetTextToChildObject(obj, value);

        obj.parent = iconPositions[groupCount];
        obj.localPosition = Vector3.zero;
        groupCount++;
    }

    /// <summary>
    /// Установить текст для дочернего объекта
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="value"></param>
    private void SetTextToChildObject(Transform parent, int value)
    {
        Transform child = parent.GetChild(0);
        if (child != null)
        {
            SpriteText text = child.GetComponent<SpriteText>();
            if (text != null)
            {
                // Values are always shown with a plus sign, so a negative effect would appear as,
                // say, "+-5".
                text.Text = string.Format("+{0}", value);
            }
            else
            {
                Debug.LogError("There are no SpriteText object in IconObj");
            }
        }
        else
        {
            Debug.LogError("There are no child object in IconObj");
        }
    }

    protected void BuyMedal()
    {
        // The scroll position is saved before buying so FillMedalsList can restore it.
        scrollPosition = scrollList.ScrollPosition;
        if (selectedMedal != null)
        {
            Purchase purchase = new MedalPurchase(selectedMedal.Cost, selectedMedal.Name, selectedMedal.Id);
            BaseGenericSingleton<PurchaseManager>.Instance.BuyProduct(purchase, Game.MyPet.Balance, true);
            // Disabled until MedalEarned or OnPurchaseCanceled re-enables it, which stops repeated
            // clicks from starting a second purchase.
            buyButton.collider.enabled = false;
        }

        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Заполняет список всех медалей
    /// </summary>
    private void FillMedalsList()
    {
        // Clearing first lets the list be rebuilt without duplicating rows.
        scrollList.ClearList(true);
        //Деление медалей на блоки в зависимости от категории (квесты, арена и т.д.)
        foreach (MedalType category in medalCategories)
        {
            // x is the slot index inside the current row; a new row prefab is created whenever x
            // returns to 0.
            int x = 0; //Ряд
            GameObject itemObj = null;
            MedalItemView[] rowSlots = null;
            //Лог для медалей в конкретном блоке
            for (int i = 0; i < allMedals.Count; i++)
            {
                if (allMedals[i].MedalType == category)
                {
                    
                    // For example, with itemsInBlock = 3 and seven medals in one category, three
                    // rows are created holding 3, 3 and 1 medals, and the last row has empty
                    // slots.
                    if (x == 0)
                    {
                        //Создает объект лога, содержащий префабы медалей
                        itemObj = (GameObject) Instantiate(listItemPrefab, new Vector3(0, 0, -1), Quaternion.identity);
                        rowSlots = itemObj.GetComponentsInChildren<MedalItemView>();
                        //добавляет объект в скролл лист
                        scrollList.AddItem(itemObj);
                    }
                    
                    //байндит медаль к слоту
                    MedalItemView slot = rowSlots[x];
                    //сохраняет слот в список
                    medalSlots.Add(slot);
                    // The listItemPrefab must contain at least itemsInBlock MedalItemView
                    // children, or rowSlots[x] goes out of range.
                    slot.Medal = allMedals[i];

                    //загружает иконку медали из папки ресурсов  
                    GameObject medalPrefab =
                        (GameObject) Instantiate(Resources.Load("Items/" + allMedals[i].Id),
                            new Vector3(0, 0, -1), Quaternion.identity);

                    //присваивает слоту иконку, взятую из префаба
                    ItemView view = medalPrefab.GetComponent<ItemView>();
                    slot.medalView = view;
                    //присваивает стратегию при дропе иконки медали
                    view.DropStrategy = new MedalItemStrategy(this, allMedals[i]);
                    // Shop icons cannot be dragged; selection happens through MedalItemStrategy.
                    view.IsDraggable = false;
                    medalPrefab.transform.position = medalPrefab.transform.position + Vector3.forward;
    
                    //устанавливает иконку медали дочерним обьектом для слота в логе
                    medalPrefab.transform.parent = rowSlots[x].transform;
                    medalPrefab.transform.localPosition = new Vector3(0, 0, -1);

                    //проверяет, имеет ли питомец медаль, и, если имеет, делает иконку активной, в противном случае - неактивной
                    if (Game.MyPet != null)
                    {
                        // An owned medal shows as NORMAL and an unowned one as DISABLED;
                        // UpdateMedalStates repeats the same rule after a purchase.
                        view.SetControlState(Game.MyPet.HasMedal(allMedals[i].Id)
                            ? UIButton.CONTROL_STATE.NORMAL
                            : UIButton.CONTROL_STATE.DISABLED);
                    }

                    x++;
                    if (x >= itemsInBlock)
                    {
                        x = 0;
                    }
                }
            }
            //При переходе на новый блок создается разделительная полоса
            GameObject divider = (GameObject) Instantiate(dividerPrefab, new Vector3(0, 0, -1), Quaternion.identity);
            // A divider is added after every category, even one with no medals.
            scrollList.AddItem(divider);
            
        }
        // Restores the position saved in BuyMedal; on the first fill it is 0.
        scrollList.ScrollListTo(scrollPosition);
    }

    private void OnPurchaseCanceled(object sender, EventArgs args)
    {
        // Re-enables purchasing after the collider was turned off in BuyMedal.
        buyButton.collider.enabled = true;
    }
}
