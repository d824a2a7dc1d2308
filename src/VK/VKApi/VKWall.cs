/*
 * Sends wall and photo requests to the VK API through JSCore.Api. Arguments are packed as
 * name:value pairs joined by semicolons, and the callback is passed as its bare method name rather
 * than as the delegate.
 */
using System;
using VK.Core;


namespace VK.VKApi
{
  public static class VKWall
  {
    public static void GetPhotoUploadServer(ResponseCallback callback)
    {
      // MethodInfo.ToString gives a form like "Void UrlPhotoToUploadReceived(System.String)".
      // Remove(0, 5) drops "Void ", and cutting at '(' leaves the bare name, so the callback must
      // return void.
      string strCallback = callback.Method.ToString().Remove(0, 5);
      JSCore.Api("photos.getWallUploadServer", string.Empty, strCallback.Substring(0, strCallback.IndexOf('(')));
    }

    public static void SaveWallPhoto(int uid, int server, string photo, string hash, VK.Core.ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // Example: uid 5 and server 7 give "uid:5;server:7;photo:...;hash:...".
      string strArg = "uid:" + uid
                      + ";server:" + server 
                      + ";photo:" + photo 
                      + ";hash:" + hash;
      JSCore.Api("photos.saveWallPhoto", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }

    /// <summary>
    /// Размещение записи.
    /// </summary>
    public static void Post(int owner_id, string message, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // An empty message sends only owner_id followed by a space, for example "owner_id:5 ", with
      // no message pair.
      string strArg = "owner_id:" + owner_id + (((message == string.Empty) ? " " : ";message:" + message));
      // HideUnity comes before the post. VKUtility.WallPostWasSaved calls ShowUnity once the
      // post's response arrives.
      JSCore.HideUnity();
      JSCore.Api("wall.post", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }

    public static void PostWithImage(int owner_id, string message, string photo_id, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // The message is sent even when empty, and attachments carries the saved photo's id.
      string strArg = "owner_id:" + owner_id 
                      + ";message:" + message 
                      + ";attachments:" + photo_id;
      JSCore.HideUnity();
      JSCore.Api("wall.post", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }
  }
}
