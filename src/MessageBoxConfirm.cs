using System;

/// <summary>
/// Dialog data for the confirm view. Type decides which buttons stay visible.
/// </summary>
public class MessageBoxConfirm : MessageBoxViewData
{
    public MessageBoxConfirm(string text, MessageBoxButtons type)
        : base(text)
    {
        Type = type;
    }

    /// <summary>
    /// With a closeCondition, No and Cancel do not close the dialog at once. The view shows
    /// waitText and polls the condition until it returns true.
    /// </summary>
    public MessageBoxConfirm(string text, MessageBoxButtons type, string waitText, Func<bool> closeCondition)
        : base(text)
    {
        Type = type;
        WaitText = waitText;
        CloseCondition = closeCondition;
    }

    public MessageBoxButtons Type { get; private set; }

    /// <summary>
    /// Если не null, то при нажатии кнопки "NO" или "CANCEL" вызовет функцию CloseCondition
    /// и будет ждать результата. Не очень изящное решение, но детали его реализации
    /// неизвестны для MessageBox.
    /// </summary>
    public Func<bool> CloseCondition { get; private set; }

    /// <summary>
    /// Текст, который подставится в MessageBox во время ожидания
    /// выполнения функции CloseCondition.
    /// </summary>
    public string WaitText { get; private set; }
}
