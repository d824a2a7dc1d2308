/*
 * Badge sprite showing an integer. Zero deactivates the whole object, values of 9 or less use
 * frame 0 with the narrower size, and values above 9 use frame 1 with the wider size.
 */
using UnityEngine;

public class iOsStyleNumber : PackedSprite {

    int number;
    [SerializeField]
    SpriteText label;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Reapplies the stored number whenever the badge is re-enabled after it has started.
        if (Application.isPlaying && m_started)
        {
            SetValue(number);
        }
    }

    public void SetValue(int value)
    {
        number = value;
        this.gameObject.SetActiveRecursively(value != 0);

        label.Text = value.ToString();

        if (value > 9)
        {
            SetFrame(0, 1);
            SetSize(40.79938f, 27.99957f);
        }
        else
        {
            SetFrame(0, 0);
            SetSize(28.79956f, 27.99957f);
        }
    }
}
