/*
 * Base view for a message box: it binds to one MessageBox, shows its data text and wires the OK
 * button. It follows the box through TextChanged and Closed, so calling Close on the box destroys
 * the view. It unsubscribes from both events when it closes and when it is disabled.
 */
using System;
using UnityEngine;

/// <summary>
/// Базовый MessageBoxView.
/// Содержит текст и кнопку ОК для закрытия.
/// </summary>
public abstract class MessageBoxView : PackedSprite, IMessageBoxView
{
    [SerializeField] protected SpriteText textMessage;
    [SerializeField] protected GameObject okButton;

    protected MessageBox message;

    // Когда MessageBox закрывается. 
    // Оставляет MessageBox.cs крайне лаконичным, но сам код метода - не очень.
    private void Message_OnClosed(object sender, EventArgs e)
    {
        CloseView();
    }

    private void Message_OnTextChanged(object sender, EventArgs e)
    {
        textMessage.Text = message.Text;
    }

    public virtual void InitializeView(MessageBox message)
    {
        this.message = message;

        // Используется для корректного закрытия окна
        // Где-то должены отписываться
        message.TextChanged += Message_OnTextChanged;
        message.Closed += Message_OnClosed;

        // The label starts from the data's text; later changes arrive through MessageBox.Text and
        // TextChanged.
        textMessage.Text = message.ViewInitializer.Text;

        var okBtn = okButton.GetComponent<UIButton>();
        okBtn.scriptWithMethodToInvoke = this;
        okBtn.methodToInvoke = "OkButtonHandler";
    }

    protected virtual void OkButtonHandler()
    {
        SoundPlayer.PlaySound("ButtonClick");

        message.Result = DialogResult.Ok;
        message.Close();
    }

    protected virtual void CloseView()
    {
        message.TextChanged -= Message_OnTextChanged;
        message.Closed -= Message_OnClosed;

        // A view that closes with no result records ForceClosed, which marks that no button choice
        // was made.
        if (message.Result == DialogResult.None)
            message.Result = DialogResult.ForceClosed;

        if (gameObject != null)
            Destroy(gameObject);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Removing a handler that is not subscribed does nothing, so this has no effect after
        // CloseView has already unsubscribed.
        message.TextChanged -= Message_OnTextChanged;
        message.Closed -= Message_OnClosed;
    }
}
