/*
 * Builds the tutorial's medal shop list and shows details of the selected medal. Start copies
 * every configured medal, turns off the buy button, fills the scroll list and selects the first
 * slot. The list groups medals by category into rows of itemsInBlock slots, with a divider after
 * each category. Each medal view is shown disabled and cannot be dragged. ShowMedalInfo fills the
 * name, price, description and effect icons and highlights the matching slot. Effect icons are
 * kept under cache and moved into at most four iconPositions.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialMedalsController : MonoBehaviour, IMedalsController
{
    /// <summary>
    /// Sets the order of categories in the list; medals whose type is not listed are not shown.
    /// </summary>
    public List<MedalType> medalCategories = new List<MedalType>();

    /// <summary>
    /// Effect icons go into entries 0 to 3 in the order the effects are enumerated.
    /// </summary>
    [SerializeField]
    public Transform[] iconPositions;

    /// <summary>
    /// Holds effect icons that are not shown for the current medal.
    /// </summary>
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

    [SerializeField]
    private GameObject listItemPrefab;

    [SerializeField]
    private GameObject dividerPrefab;

    [SerializeField]
    private GameObject diamond;

    [SerializeField]
    private GameObject coin;

    [SerializeField]
    private UIScrollList scrollList;

    [SerializeField]
    private SpriteText nameLabel;

    [SerializeField]
    private SpriteText priceLabel;

    [SerializeField]
    private SpriteText descrLabel;

    /// <summary>
    /// Slots per row; it must not exceed the number of MedalItemView children in listItemPrefab,
    /// because they are indexed by position.
    /// </summary>
    [SerializeField]
    private int itemsInBlock = 3;

    /// <summary>
    /// Counts icons placed for the current medal and is reset to 0 for each medal.
    /// </summary>
    private int groupCount;
    private Medal selectedMedal;
    private List<Medal> allMedals = new List<Medal>();
    /// <summary>
    /// Filled in list order, so entry 0 is the first medal of the first category.
    /// </summary>
    private List<MedalItemView> medalSlots = new List<MedalItemView>();
    private List<ItemView> medalViews;

    //---------------------------MONO BEHAVIOUR METHODS--------------------------------

    protected void Start()
    {
        MedalsConfig config = Game.Configuration.MedalsConfig;
        allMedals = new List<Medal>();
        
        foreach (Medal medal in config.Values)
        {
            allMedals.Add(medal);
        }

        buyButton.controlIsEnabled = false;

        FillMedalsList();
        // Must follow FillMedalsList, since it reads medalSlots[0]; with no medals, nothing is
        // selected.
        HighlightFirstSlot();
    }
    
    //------------------------------PUBLIC METHODS------------------------------------

    public void ShowMedalInfo(Medal medal)
    {
        selectedMedal = medal;

        nameLabel.Text = medal.Name;

        // A real cost wins: Real 5 and Virtual 100 show a diamond and "5", while Real 0 shows a
        // coin and the virtual price.
        if (medal.Cost.Real > 0)
        {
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

        descrLabel.Text = medal.Description;
        DisplayIconInformation(medal);

        if (medalSlots != null)
        {
            foreach (var slot in medalSlots)
            {
                // Slots are matched by Id, so every slot holding that medal is highlighted and all
                // others are cleared.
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

    private void HighlightFirstSlot()
    {
        if (medalSlots.Count > 0)
        {
            ShowMedalInfo(medalSlots[0].Medal);
        }
    }

    /// <summary>
    /// Sets the button of every slot's medal view to disabled.
    /// </summary>
    private void UpdateMedalStates()
    {
        foreach (var slot in medalSlots)
        {
            ((UIButton) slot.medalView).SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
    }

    private void DisplayIconInformation(Medal medal)
    {
        groupCount = 0;
        // Icons from the previous medal are first sent back to the cache so they do not stay on
        // screen.
        ResetIconsPosition();

        foreach (var pair in medal.Effects)
        {
            // Zero-valued effects and unknown effect names get no icon.
            if (pair.Value != 0)
            {
                switch (pair.Key)
                {
                    case "Health":
                        RemoveIconFromCache(healthInfo, pair.Value);
                        break;
                    case "Attack":
                        RemoveIconFromCache(attackInfo, pair.Value);
                        break;
                    case "Defence":
                        RemoveIconFromCache(defenceInfo, pair.Value);
                        break;
                    case "MaxEnergy":
                        RemoveIconFromCache(energyInfo, pair.Value);
                        break;
                    case "RedStones":
                        RemoveIconFromCache(redInfo, pair.Value);
                        break;
                    case "BlueStones":
                        RemoveIconFromCache(blueInfo, pair.Value);
                        break;
                    case "GreenStones":
                        RemoveIconFromCache(greenInfo, pair.Value);
                        break;
                    case "RealMoney":
                        RemoveIconFromCache(realInfo, pair.Value);
                        break;
                    case "VirtualMoney":
                        RemoveIconFromCache(virtualInfo, pair.Value);
                        break;
                }
            }
        }
    }

    //------------------------------PRIVATE METHODS------------------------------------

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

    private void MoveIconToCahce(Transform obj)
    {
        obj.parent = cache;
        obj.localPosition = Vector3.zero;
    }

    private void RemoveIconFromCache(Transform obj, int value)
    {
        // Only four effects fit; with Health, Attack, Defence, MaxEnergy and RedStones, the fifth
        // is logged and not shown.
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

    private void SetTextToChildObject(Transform parent, int value)
    {
        Transform childObj = parent.GetChild(0);
        if (childObj != null)
        {
            SpriteText spriteText = childObj.GetComponent<SpriteText>();
            if (spriteText != null)
            {
                // An effect value of 5 appears as "+5" on the icon's first child.
                spriteText.Text = string.Format("+{0}", value);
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
        // Buys with the pet's balance; the click sound plays even when no medal is selected.
        if (selectedMedal != null)
        {
            Purchase purchase = new MedalPurchase(selectedMedal.Cost, selectedMedal.Name, selectedMedal.Id);
            PurchaseManager.Instance.BuyProduct(purchase, Game.MyPet.Balance, true);
        }
        SoundPlayer.PlaySound("ButtonClick");
    }

    private void FillMedalsList()
    {
        scrollList.ClearList(true);

        foreach (MedalType category in medalCategories)
        {
            // Position in the current row; it restarts per category, so each category begins on a
            // new row.
            int i = 0;
            GameObject itemsView = null;
            MedalItemView[] itemViews = null;

            for (int j = 0; j < allMedals.Count; j++)
            {
                if (allMedals[j].MedalType == category)
                {
                    // A new row prefab is created and added to the list when a row starts.
                    if (i == 0)
                    {
                        itemsView = (GameObject) Instantiate(listItemPrefab, new Vector3(0, 0, -1),
                                                             Quaternion.identity);
                        itemViews = itemsView.GetComponentsInChildren<MedalItemView>();

                        scrollList.AddItem(itemsView);
                    }

                    MedalItemView itemView = itemViews[i];
                    medalSlots.Add(itemView);

                    itemView.Medal = allMedals[j];
                    // The view prefab is loaded from Resources under the medal Id, e.g. Items/12
                    // for Id 12.
                    GameObject go = (GameObject) Instantiate(Resources.Load("Items/" + allMedals[j].Id),
                                                           new Vector3(0, 0, -1), Quaternion.identity);

                    ItemView medalView = go.GetComponent<ItemView>();
                    itemView.medalView = medalView;
                    medalView.DropStrategy = new MedalItemStrategy(this, allMedals[j]);
                    medalView.IsDraggable = false;
                    
                    go.transform.position += Vector3.forward;
                    go.transform.parent = itemViews[i].transform;
                    // The view becomes a child of its slot, sitting one unit in front of it on z.
                    go.transform.localPosition = new Vector3(0, 0, -1);
                    ((UIButton)medalView).SetControlState(UIButton.CONTROL_STATE.DISABLED);

                    i++;
                    // With itemsInBlock 3, seven medals fill slots 0,1,2 then 0,1,2 then 0, giving
                    // three rows.
                    if (i >= itemsInBlock)
                    {
                        i = 0;
                    }
                }
            }

            // A divider follows every category, even one with no medals.
            GameObject divider = (GameObject)Instantiate(dividerPrefab, new Vector3(0, 0, -1), Quaternion.identity);
            scrollList.AddItem(divider);
        }

        scrollList.ScrollListTo(0);
    }
}
