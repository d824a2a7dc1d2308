/*
 * Reward view for share and medal data. It wires the share buttons by platform in the same way as
 * the info view, then fills in the coin, experience and item parts from the data. A zero reward
 * hides its whole label group, and the item icon comes from a prefab named after the item's id.
 */
using UnityEngine;

public class MessageBoxShareView : MessageBoxView
{
    [SerializeField] private SpriteText itemInfo;
    [SerializeField] private SpriteText moneyInfo;
    [SerializeField] private SpriteText expInfo;
    [SerializeField] private UIButton shareTwitterButton;
    [SerializeField] private UIButton shareFacebookButton;
    [SerializeField] private UIButton shareVkButton;
    [SerializeField] private GameObject shareFrameMobile;
    [SerializeField] private GameObject shareFrameVk;
    [SerializeField] private Transform iconPivot;

    private MessageBoxShare shareView;

    public override void InitializeView(MessageBox message)
    {
        base.InitializeView(message);

        shareView = (MessageBoxShare)message.ViewInitializer;
        if (shareView.Share)
        {
            if (Game.Type == GameType.MobileDevice)
            {
                shareFacebookButton.scriptWithMethodToInvoke = this;
                shareTwitterButton.scriptWithMethodToInvoke = this;

                shareFacebookButton.methodToInvoke = "FacebookButtonHandler";
                shareTwitterButton.methodToInvoke = "TwitterButtonHandler";

                shareFrameVk.SetActiveRecursively(false);
            }
            else if (Game.Type == GameType.Vkontakte)
            {
                shareVkButton.scriptWithMethodToInvoke = this;
                shareVkButton.methodToInvoke = "VkButtonHandler";

                shareFrameMobile.SetActiveRecursively(false);
            }
        }
        else
        {
            shareFrameMobile.SetActiveRecursively(false);
            shareFrameVk.SetActiveRecursively(false);
        }

        // Zero means no reward, so the label's parent group is hidden; e.g. 5 coins shows "x 5"
        // and 20 experience shows "+20".
        if (shareView.Coins != 0)
        {
            moneyInfo.Text = "x " + shareView.Coins;
        }
        else
        {
            moneyInfo.transform.parent.gameObject.SetActiveRecursively(false);
        }

        if (shareView.Experience != 0)
        {
            expInfo.Text = "+" + shareView.Experience;
        }
        else
        {
            expInfo.transform.parent.gameObject.SetActiveRecursively(false);
        }

        // The icon prefab path is "Items/" plus the item id. The icon is parented to iconPivot and
        // set to its local origin, so it sits on the pivot.
        if (shareView.Item != null)
        {
            var iconrObject = Instantiate(Resources.Load("Items/" + shareView.Item.Id)) as GameObject;
            var icon = iconrObject.GetComponent<ItemView>();
            icon.transform.parent = iconPivot;
            icon.transform.localPosition = Vector3.zero;

            itemInfo.Text = shareView.Item.Name;
        }
        else
        {
            // Without an item the name label is blanked and no icon is created.
            itemInfo.Text = string.Empty;
        }
    }

    /// <summary>
    /// These handlers are reached only through the method-name strings set in InitializeView, and
    /// each posts the data's ShareText.
    /// </summary>
    private void FacebookButtonHandler()
    {
        SoundPlayer.PlaySound("ButtonClick");

        FacebookUtility.PostMessageWithLinkAndImage(
            shareView.ShareText,
            @"https://images.example/share-icon.png");
    }

    private void TwitterButtonHandler()
    {
        SoundPlayer.PlaySound("ButtonClick");

        TwitterUtility.PostMessage(shareView.ShareText);
    }

    private void VkButtonHandler()
    {
        SoundPlayer.PlaySound("ButtonClick");

        VKUtility.Instance.WallPostWithImage(shareView.ShareText, @"VK/AppIcon");
    }
}
