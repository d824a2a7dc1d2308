/*
 * Info view that can wire share buttons by platform. Mobile builds get Facebook and Twitter and
 * hide the VK frame; VK builds get the VK button and hide the mobile frame. Each handler posts the
 * data's ShareText.
 */
using UnityEngine;

public class MessageBoxInfoView : MessageBoxView
{
    [SerializeField] private UIButton shareTwitterButton;
    [SerializeField] private UIButton shareFacebookButton;
    [SerializeField] private UIButton shareVkButton;
    [SerializeField] private GameObject shareFrameMobile;
    [SerializeField] private GameObject shareFrameVk;

    private MessageBoxInfo shareView;

    public override void InitializeView(MessageBox message)
    {
        base.InitializeView(message);

        // The cast requires the box's data to be MessageBoxInfo or a subclass of it.
        shareView = (MessageBoxInfo)message.ViewInitializer;
        // With sharing off, both frames are hidden. With sharing on and any other game type,
        // neither frame is hidden and no handler is wired.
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
    }

    /// <summary>
    /// The three handlers are reached only through the method-name strings set in InitializeView.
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
