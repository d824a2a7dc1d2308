/*
 * A form that validates a nickname, a password and an optional e-mail and sends them to the server
 * as a profile update through PetUpdateStrategy. Proceed locks the screen before sending the
 * request. Each of the three result events unlocks it: a taken name or e-mail shows an error, and
 * success shows a confirmation box and closes the window. ShowError and ShowInfo toggle the error
 * and info labels so only one is visible.
 */
using System;
using UnityEngine;

using System.Text.RegularExpressions;
using games.BattleForNiria.Client.Networking;

public class UpdateProfileWindow : MonoBehaviour
{
    [SerializeField]
    private SpriteText error;
    [SerializeField]
    private SpriteText info;
    [SerializeField]
    private SpriteText nickname;
    [SerializeField]
    private SpriteText password;
    [SerializeField]
    private SpriteText mail;

    [SerializeField]
    private UIButton nextButton;
    [SerializeField]
    private UIButton closeButton;

    /// <summary>
    /// The buttons call Proceed and Close by method name, so these strings must stay in step with
    /// those method names.
    /// </summary>
    void Awake()
    {
        nextButton.scriptWithMethodToInvoke = this;
        nextButton.methodToInvoke = "Proceed";

        closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "Close";
            
        ShowInfo();
    }

    /// <summary>
    /// The result events are static, so handlers are attached while the window is enabled and
    /// removed in OnDisable.
    /// </summary>
    void OnEnable()
    {
        PetUpdateStrategy.UpdateProfileSuccess += PetUpdateStrategy_UpdateProfileSuccess;
        PetUpdateStrategy.UpdateProfileUsernameExist += PetUpdateStrategy_UpdateProfileUsernameExist;
        PetUpdateStrategy.UpdateProfileEmailExist += PetUpdateStrategy_UpdateProfileEmailExist;
    }


    void OnDisable()
    {
        PetUpdateStrategy.UpdateProfileSuccess -= PetUpdateStrategy_UpdateProfileSuccess;
        PetUpdateStrategy.UpdateProfileUsernameExist -= PetUpdateStrategy_UpdateProfileUsernameExist;
        PetUpdateStrategy.UpdateProfileEmailExist -= PetUpdateStrategy_UpdateProfileEmailExist;


    }

    void Proceed()
    {
        
        // The nickname must be 3 to 20 characters of Latin or Cyrillic а-я/А-Я letters, digits,
        // underscore or space. It is refused if it is "Guest" or "guest" followed only by digits,
        // e.g. "guest17".
        if (!Regex.IsMatch(nickname.Text, @"^[_a-zA-Z0-9а-яА-Я ]{3,20}$")
            || Regex.IsMatch(nickname.Text, @"^[Gg]uest[0-9]{0,}$"))
        {
            ShowError(LocalizedData.GetString("Code.UIStartController.IncorrectLogin"));
            return;
        }

        // The password needs at least three characters of any kind.
        if (!Regex.IsMatch(password.Text, @"^.{3,}$"))
        {
            ShowError(LocalizedData.GetString("Code.UIStartController.Password3Letters"));
            return;
        }
        mail.text = mail.text.ToLower();
        // An empty e-mail is accepted; otherwise the lowercased address must match the pattern.
        if (!string.IsNullOrEmpty(mail.Text) && !Regex.IsMatch(mail.Text, @"^_*([a-z0-9]+(\.|_*)?)+@([a-z][a-z0-9\-]+(\.|\-*\.))+[a-z]{2,6}$"))
        {
            ShowError(LocalizedData.GetString("Code.UIStartController.IncorrectEmail"));
            return;
        }
        ShowInfo();

        // The lock stays in place until one of the three result events arrives.
        ScreenLocker.Lock(LocalizedData.GetString("Code.UIStartController.Auth"));

        BaseGenericSingleton<PhotonServer>.Instance
            .GetStrategy<PetUpdateStrategy>().UpdateUserProfile(nickname.Text, password.Text, mail.Text);
    }

    void Close()
    {
        Destroy(gameObject);
    }

    private void ShowInfo()
    {
        error.gameObject.SetActiveRecursively(false);
        info.gameObject.SetActiveRecursively(true);
    }

    private void ShowError(string text)
    {
        error.gameObject.SetActiveRecursively(true);
        info.gameObject.SetActiveRecursively(false);
        error.Text = text;
    }

    private void PetUpdateStrategy_UpdateProfileEmailExist(object sender, EventArgs e)
    {
        ScreenLocker.Unlock();
        ShowError(LocalizedData.GetString("Code.UpdateProfile.EmailExist"));
    }
    private void PetUpdateStrategy_UpdateProfileUsernameExist(object sender, EventArgs e)
    {
        ScreenLocker.Unlock();
        ShowError(LocalizedData.GetString("Code.UpdateProfile.UsernameExist"));
    }
    private void PetUpdateStrategy_UpdateProfileSuccess(object sender, EventArgs e)
    {
        ScreenLocker.Unlock();
        MessageBoxInfo mb = new MessageBoxInfo(LocalizedData.GetString("Code.UpdateProfile.Done"), false, null);
        MessageBox.Show(mb, false);
        Destroy(gameObject);
    }


}
