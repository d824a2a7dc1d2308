/*
 * One queued wall post: its message and an optional resource path to an image. The one-argument
 * constructor leaves PathToPhoto null, and VKUtility then posts text only.
 */
namespace VK.VKApi
{
  public class VKWallAttachments
  {
    public VKWallAttachments(string message)
    {
      Message = message;
    }

    public VKWallAttachments(string message, string pathToPhoto)
    {
      PathToPhoto = pathToPhoto;
      Message = message;
    }

    public string PathToPhoto {get; private set;}
    public string Message {get; private set;}
  }
}
