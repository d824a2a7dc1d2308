/*
 * Base for screens with crafting recipes. After base Start it finds a CraftRecipesController in
 * the scene. It exposes static RecipesShow and RecipesClose events, which subclasses raise through
 * OnRecipesShow and OnRecipesClose.
 */
using System;
using games.BattleForNiria.Client.Networking;
using UnityEngine;
using Debug = iPetLogger;

public class UIRecipesController : UIBaseController
{
	public static event EventHandler RecipesShow;

    public static event EventHandler RecipesClose;

    protected CraftRecipesController craftRecipesController;

    protected override void Start()
    {
        base.Start();
        this.craftRecipesController = (CraftRecipesController)FindObjectOfType(typeof(CraftRecipesController));
    }

    protected virtual void OnRecipesShow(EventArgs args)
    {
        if (RecipesShow != null)
        {
            RecipesShow(this, args);
        }
    }

    protected virtual void OnRecipesClose(EventArgs args)
    {
        if (RecipesClose != null)
        {
            RecipesClose(this, args);
        }
    }
}
