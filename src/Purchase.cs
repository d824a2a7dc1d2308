using System.Diagnostics.CodeAnalysis;
using Games.BattleForNiria.Common;


/// <summary>
/// Покупка.
/// </summary>
public abstract class Purchase
{
    /// <summary>
    /// A purchase knows its cost and name; subclasses supply the text, icon and server action.
    /// </summary>
    protected Purchase( Money cost, string name )
    {
        Name = name;
        Cost = cost;
    }

    /// <summary>
    /// Цена.
    /// </summary>
    public Money Cost { get; private set; }

    /// <summary>
    /// Имя.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Текст потверждения.
    /// </summary>
    [SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float" )]
    public abstract string DisplayedBillingText { get; }

    /// <summary>
    /// A path under Resources, loaded by BillingWindow.Initialize.
    /// </summary>
    public abstract string IconPath { get; }

    /// <summary>
    /// Совершает покупку.
    /// </summary>
    public abstract void Proceed();
}
