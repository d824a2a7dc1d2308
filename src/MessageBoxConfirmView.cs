/*
 * Confirmation view that picks its buttons from the data's MessageBoxButtons value and records
 * Yes, No or Cancel on the box. The buttons call their handlers through name strings, so those
 * strings must match the private methods. When the data has a close condition, No and Cancel do
 * not close the box at once. Instead they lock the pressed buttons, swap the text to the wait text
 * and poll the condition until it holds.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = System.Random;

public class MessageBoxConfirmView : MessageBoxView
{
    [SerializeField] private GameObject yesButton;
    [SerializeField] private GameObject noButton;
    [SerializeField] private GameObject cancelButton;

    private string waitText;
    private Func<bool> closeCondition;

    public override void InitializeView(MessageBox message)
    {
        base.InitializeView(message);

        // Если здесь InvalidCastException, значит было прислано что-то непонятное (или вообще не присылалось) 
        // вместо MessageBoxViewData из объекта сообщения.
        // Пока что без обработки исключительной ситуации.
        var data = (MessageBoxConfirm)message.ViewInitializer;

        var yesBtn = yesButton.GetComponent<UIButton>();
        var noBtn = noButton.GetComponent<UIButton>();
        var cancelBtn = cancelButton.GetComponent<UIButton>();

        yesBtn.scriptWithMethodToInvoke = this;
        yesBtn.methodToInvoke = "YesButtonHandler";
        noBtn.scriptWithMethodToInvoke = this;
        noBtn.methodToInvoke = "NoButtonHandler";
        cancelBtn.scriptWithMethodToInvoke = this;
        cancelBtn.methodToInvoke = "CancelButtonHandler";

        // Условие, негласно ожидаемое NoButtonHandler и CancelButtonHandler, 
        // без которого MessageBoxView не покажет waitText.
        waitText = data.WaitText;
        closeCondition = data.CloseCondition;

        // Проверка на нужные кнопки по типу сообщения.
        switch (data.Type)
        {
            // Ok keeps only the base OK button, Cancel keeps only the cancel button, and YesNo
            // keeps the yes and no buttons; any other value leaves every button active.
            case MessageBoxButtons.Ok:
                yesButton.SetActiveRecursively(false);
                noButton.SetActiveRecursively(false);
                cancelButton.SetActiveRecursively(false);
                break;

            case MessageBoxButtons.Cancel:
                yesButton.SetActiveRecursively(false);
                noButton.SetActiveRecursively(false);
                okButton.SetActiveRecursively(false);
                break;

            case MessageBoxButtons.YesNo:
                okButton.SetActiveRecursively(false);
                cancelButton.SetActiveRecursively(false);
                break;
        }
    }

    private void YesButtonHandler()
    {
        SoundPlayer.PlaySound("ButtonClick");
        message.Result = DialogResult.Yes;
        message.Close();
    }

    private void NoButtonHandler()
    {
        SoundPlayer.PlaySound("ButtonClick");
        message.Result = DialogResult.No;

        // Result is already No at this point, so when the condition later lets the box close,
        // listeners see No rather than ForceClosed. Setting Text raises TextChanged, and the base
        // view then redraws the label.
        if (closeCondition != null)
        {
            var noBtn = noButton.GetComponent<UIButton>();
            noBtn.controlIsEnabled = false;

            var yesBtn = yesButton.GetComponent<UIButton>();
            yesBtn.controlIsEnabled = false;

            message.Text = waitText;
            StartCoroutine(CheckCondition());
        }
        else
            message.Close();
    }

    private void CancelButtonHandler()
    {
        SoundPlayer.PlaySound("ButtonClick");
        message.Result = DialogResult.Cancel;

        if (closeCondition != null)
        {
            var cancelBtn = cancelButton.GetComponent<UIButton>();
            cancelBtn.controlIsEnabled = false;

            message.Text = waitText;
            StartCoroutine(CheckCondition());
        }
        else
            message.Close();
    }

    /// <summary>
    /// Tests the condition at once and then every 0.2 seconds, closing the box on the first true
    /// result; it keeps running only while this view's object exists.
    /// </summary>
    private IEnumerator CheckCondition()
    {
        while (true)
        {
            if (closeCondition())
            {
                message.Close();
                yield break;
            }

            yield return new WaitForSeconds(.2f);
        }
    }
}
