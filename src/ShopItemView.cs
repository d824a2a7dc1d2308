/*
 * One slot in the shop list that shows an item's price, icon and a highlight marker. On Awake,
 * every child that uses a camera, including inactive ones, is pointed at the UI manager's camera.
 */
using UnityEngine;

public class ShopItemView : PackedSprite
{
    public SpriteText priceLabel;
    public GameObject coin;
    public GameObject diamond;
    public Transform iconPivot;
    public GameObject highlight;
    /// <summary>
    /// Stored highlight state, which Setup reapplies when the view is enabled again.
    /// </summary>
    public bool highlighted;

    public ShopController ShopController { get; set; }
    public Item Item { get; set; }

    protected override void Awake()
    {
        base.Awake();
        Component[] contents = this.gameObject.GetComponentsInChildren(typeof(IUseCamera), true);
        foreach (IUseCamera content in contents)
        {
            content.RenderCamera = UIManager.instance.camera;
        }
    }	

    protected override void OnEnable()
    {
        base.OnEnable();
        if (this.Item != null)
        {
            this.Setup();
        }
        else
        {
            this.Highlight(false);
        }
    }

    public override void Start()
    {
		base.Start();
		this.Highlight(false);
    }

    public void Setup()
    {
        // When both costs are non-zero, the real cost is written last and its text stays on the
        // label.
        if (this.Item.Cost.Virtual != 0)
        {
            diamond.SetActiveRecursively(false);
            priceLabel.Text = this.Item.Cost.Virtual.ToString();
        }
        if (this.Item.Cost.Real != 0)
        {
            coin.SetActiveRecursively(false);
            priceLabel.Text = this.Item.Cost.Real.ToString();
        }

        this.Highlight(highlighted);
    }
    public void Highlight(bool on)
    {
        // Calls made before Start has run are ignored and leave highlighted unchanged. Start then
        // turns the highlight off.
        if (!m_started)
        {
            return;
        }
		highlighted = on;
		highlight.SetActiveRecursively(on);
    }
}
