/*
 * Shows the pet's elixirs during a battle as a scrolling list of power views, and enables or
 * disables each one by turn and cooldown. Initialize builds one view per elixir slot. Battle
 * events record a cooldown when the own pet uses an elixir, count it down on the client's turns
 * and re-run CheckElixirs. Chest events either rebuild the list or lower a count. UsePower
 * forwards to the match-3 controller only when the elixir is not cooling down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleItemsController : UIScrollList, IPowerController
{
    private IDictionary<string, PowerView> itemViews;

    private IList<ChestSlot> elixirSlots;

    private BattleLocation location;

    private IPower selectedPower;

    /// <summary>
    /// This is the number of chest slots of all categories at the last build; a change in it
    /// triggers a full rebuild of the list.
    /// </summary>
    private int countOfSlots;

    /// <summary>
    /// Holds the remaining cooldown per elixir id, and an id present here means the elixir is
    /// blocked. The dictionary survives list rebuilds, so new views get the current value.
    /// </summary>
    private Dictionary<string, int> cooldownedItems = new Dictionary<string, int>();

    protected override void Start()
    {
        base.Start();
        Initialize();
        countOfSlots = Game.MyPet.Chest.Slots.Count;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        BattleController.BattleItemUsed += BattleController_BattleItemUsed;
        BattleController.TurnSwitched += BattleController_TurnSwitched;
        Game.MyPet.Chest.ChestChanged += Chest_ChestChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        BattleController.BattleItemUsed -= BattleController_BattleItemUsed;
        BattleController.TurnSwitched -= BattleController_TurnSwitched;
        Game.MyPet.Chest.ChestChanged -= Chest_ChestChanged;
    }

    public IPower SelectedPower
    {
        get { return selectedPower; }
    }

    public void UsePower(IPower power, ContextData data)
    {
        AssertUtils.NotNull(power, "power");
        AssertUtils.NotNull(data, "data");

        // The cast means only ElixirItem powers are expected here; the power is kept as selected
        // even when its use is refused.
        var item = (ElixirItem) power;
        selectedPower = power;

        if (!IsElixirCooldowned(item))
        {
            location.Match3Controller.UsePower(power, data);
        }
        else
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.Domain, "Эликсир \"{0}\" временно недоступен", item.Name);
            var options = new MessageBoxInfo(string.Format(LocalizedData.GetString("Code.BattleItemsController.ElixirIsNotAvailable"), item.Name), false);
            MessageBox.Show(options);
        }
        UpdateCamera();
    }

    private void Chest_ChestChanged(object sender, ChestChangedEventArgs e)
    {
        if (Game.MyPet.Chest.Slots.Count != countOfSlots)
        {
            // The scroll position is saved before ClearList and restored after Initialize, so the
            // rebuilt list keeps its place.
            var scroll = ScrollPosition;
            ClearList(true);
            Initialize();
            ScrollPosition = scroll;
            countOfSlots = Game.MyPet.Chest.Slots.Count;

        }
        else if (e.Action == ChestAction.Remove)
        {
            // With an unchanged slot count, a removal only lowered a stack, so the matching view's
            // count drops by one. Removing the last unit changes the slot count and takes the
            // rebuild branch instead.
            foreach (var itemView in itemViews)
            {
                if (itemView.Key == e.Id)
                {
                    var elixirView = itemView.Value.GetComponent<ElixirView>();
                    elixirView.SetCount(elixirView.Count - 1);
                    break;
                }
            }
        }
    }

    private void BattleController_BattleItemUsed(object sender, BattleItemUsedEventArgs e)
    {
        // Only the own pet's elixirs with a positive cooldown are tracked; when the opponent uses
        // an item, CheckElixirs is simply re-run.
        if (Game.MyPet.Id == e.PetId && e.Item.Cooldown > 0)
        {
            cooldownedItems.Add(e.Item.Id, e.Item.Cooldown);
            PowerView powerView;
            if (itemViews.TryGetValue(e.Item.Id, out powerView))
            {
                powerView.UpdateCooldown(e.Item.Cooldown);
            }
        }
        CheckElixirs(location.IsClientTurn);
    }

    private void BattleController_TurnSwitched(object sender, EventArgs e)
    {
        // Cooldowns tick only when the turn passes to the client, so a cooldown of N blocks the
        // elixir for N of the client's turns.
        if (location.IsClientTurn)
        {
            RefreshElixirsCooldown();
        }
        CheckElixirs(location.IsClientTurn);
    }

    private void Initialize()
    {
        if (Game.MyPet == null)
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.Domain, "Game.MyPet is null. Try to run app from start scene");
            return;
        }
        elixirSlots = Game.MyPet.Chest.Elixirs;
        itemViews = new Dictionary<string, PowerView>();
        foreach (var slot in elixirSlots)
        {
            var go = new GameObject(slot.ChestItem.Id + " Container");
            go.AddComponent<UIListItemContainer>();

            // Each elixir's prefab is loaded from the Resources path "Elixir/" plus the item id,
            // so every id must match a prefab name.
            var item = Instantiate(Resources.Load("Elixir/" + slot.ChestItem.Id)) as GameObject;
            item.transform.parent = go.transform;
            item.transform.localPosition = Vector3.zero;

            var powerView = item.GetComponent<PowerView>();
            itemViews.Add(slot.ChestItem.Id, powerView);
            int cooldown;
            // TryGetValue leaves cooldown at 0 for an id that is not cooling down, so fresh views
            // show no cooldown.
            cooldownedItems.TryGetValue(slot.ChestItem.Id, out cooldown);
            powerView.UpdateCooldown(cooldown);
            AddItem(go);
            PositionItems();
            item.transform.localPosition = new Vector3(item.transform.localPosition.x,
                                                       item.transform.localPosition.y,
                                                       item.transform.localPosition.z - 1);

            powerView.controlIsEnabled = false;
            powerView.Controller = this;
            powerView.Power = (ElixirItem) slot.ChestItem;

            var view = item.GetComponent<ElixirView>();
            view.SetCount(slot.ItemsCount);

            var cameraComponents = item.GetComponentsInChildren(typeof(IUseCamera), true);
            foreach (IUseCamera component in cameraComponents)
            {
                component.RenderCamera = UIManager.instance.camera;
            }
        }
        if (Game.CurrentLocation != null)
        {
            location = (BattleLocation)Game.CurrentLocation;
            CheckElixirs(location.IsClientTurn);
        }
    }

    private void RefreshElixirsCooldown()
    {
        // Keys are copied to an array first because the loop writes and removes dictionary
        // entries, which would break an enumeration running over Keys.
        var keys = new string[cooldownedItems.Keys.Count];
        cooldownedItems.Keys.CopyTo(keys, 0);
        foreach (var key in keys)
        {
            // Example: an elixir used with Cooldown 2 becomes 1 on the next client turn and is
            // shown as 1. On the following client turn it reaches 0 and is removed, which unblocks
            // it.
            cooldownedItems[key]--;
            PowerView powerView;
            if (itemViews.TryGetValue(key, out powerView))
            {
                powerView.UpdateCooldown(cooldownedItems[key]);
            }

            if (cooldownedItems[key] <= 0)
            {
                cooldownedItems.Remove(key);
            }
        }
    }

    private void CheckElixirs(bool isClientTurn)
    {
        var data = new ContextData();
        data.Set("Location", location);
        foreach (var slot in elixirSlots)
        {
            var item = (ElixirItem) slot.ChestItem;
            // ElixirItem.Validate returns true, so for elixirs the outcome is simply the client's
            // turn and no running cooldown.
            if (item.Validate(data))
            {
                itemViews[item.Id].controlIsEnabled = isClientTurn && !IsElixirCooldowned(item);
            }
            else
            {
                itemViews[item.Id].controlIsEnabled = false;
            }
        }
    }

    private bool IsElixirCooldowned(ElixirItem item)
    {
        return cooldownedItems.ContainsKey(item.Id);
    }
}
