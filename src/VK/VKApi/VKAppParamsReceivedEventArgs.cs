using System;


namespace VK.VKApi
{
  /// <summary>
  /// Carries the parsed launch parameters to AppParamsReceived listeners.
  /// </summary>
  public class VKAppParamsReceivedEventArgs: EventArgs
  {
    /// <summary>
    /// Параметры приложения
    /// </summary>
    public VKAppParams AppParams {get; set;}
  }
}
