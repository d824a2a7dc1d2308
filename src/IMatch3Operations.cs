/*
 * Match-3 operations contract; because it extends IDisposable, implementers must also provide
 * Dispose.
 */
using System;

public interface IMatch3Operations : IDisposable
{
    void UsePower(IPower power, ContextData context);
    void CollectObjects(Point firstItem, Point secondItem);
    void RequestNewGrid();
    void SendMessage(string text);
}
