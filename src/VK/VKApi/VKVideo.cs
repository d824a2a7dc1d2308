using System;
using VK.Core;


namespace VK.VKApi
{
  /// <summary>
  /// Wraps the network's video calls. Each call sends its arguments as one "key:value;key:value"
  /// string, and the reply goes to a callback named by string.
  /// </summary>
  internal static class VKVideo
  {
    /// <summary>
    /// Получение видеозаписей
    /// </summary>
    /// <param name="videos">Если этот параметр не задан, возвращаются все доступные видеозаписи</param>
    /// <param name="uid">Идентификатор пользователя или сообщества, которому принадлежат видеозаписи. Если этот параметр не задан, возвращаются все доступные видеозаписи</param>
    /// <param name="width">Максимальная ширина видедоскриншота, если для данного видео имеется видеосриншот</param>
    /// <param name="count">Количество возвращаемых записей</param>
    /// <param name="offset">Смещение, необходимое для выборки определенного подмножества видеозаписей</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoGet(string videos, int uid, int width, int count, int offset, ResponseCallback callback)
    {
      // Method.ToString() gives e.g. "Void UserNameResponse(System.String)". Removing 5 chars
      // drops "Void ", and the Substring up to '(' leaves "UserNameResponse". Only that bare name
      // is passed on, so the callback must be a named void method.
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // An argument equal to -1 (or "-1" or empty for videos) is left out of the string. The int
      // checks for empty never match, because int.ToString() is never empty. If the first part is
      // left out, the string starts with ';'.
      string strArg = (((videos.ToString() == string.Empty) || (videos.ToString() == "-1"))
                       ? string.Empty
                       : "videos:" + videos)
                      + (((uid.ToString() == string.Empty) || (uid.ToString() == "-1"))
                         ? string.Empty
                         : ";uid:" + uid)
                      + (((width.ToString() == string.Empty) || (width.ToString() == "-1"))
                         ? string.Empty
                         : ";width:" + width)
                      + (((count.ToString() == string.Empty) || (count.ToString() == "-1"))
                         ? string.Empty
                         : ";count:" + count)
                      + (((offset.ToString() == string.Empty) || (offset.ToString() == "-1"))
                         ? string.Empty
                         : ";offset:" + offset);
      // The method name and argument string go to the JS side as plain strings, with no escaping.
      // A value containing ';' or ':' lands in the string unchanged.
      JSCore.Api("video.get", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Редактирование данных о добавленном видео
    /// </summary>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="oid">Идентификатор владельца видеозаписи</param>
    /// <param name="name">Новое название видеозаписи</param>
    /// <param name="desc">Новое описание видеозаписи</param>
    /// <param name="format">Формат ответа в виде строки. Если этот параметр не указан, возвращается XML-документ.</param>
    /// <param name="test_mode">Режим тестирования. В тестовом режиме, воспользовавшись данной функцией вы, на самом деле не отредактируете видеозапись. Предназначен для тестирования кода ваших приложений.</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoEdit(int vid, int oid, string name, string desc, string format, int test_mode, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // vid, oid, name and desc are always sent. Only format and test_mode can be left out by
      // passing -1.
      string strArg = "vid:" + vid
                      + ";oid:" + oid
                      + ";name:" + name
                      + ";desc:" + desc
                      + ((format.ToString() == string.Empty) || (format.ToString() == "-1") ? string.Empty : ";format:" + format)
                      + ((test_mode.ToString() == string.Empty) || (test_mode.ToString() == "-1") ? string.Empty : ";test_mode:" + test_mode);
      JSCore.Api("video.edit", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Добавление видеозаписи на страницу
    /// </summary>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="oid">Идентификатор владельца видеозаписи</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoAdd(int vid, int oid, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // Both ids are always sent; there is no -1 skip here.
      string strArg = "vid:" + vid
                      + ";oid:" + oid;
      JSCore.Api("video.add", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Удаление видеозаписи
    /// </summary>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="oid">Идентификатор владельца видеозаписи</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoDelete(int vid, int oid, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // Both ids are always sent; there is no -1 skip here.
      string strArg = "vid:" + vid
                      + ";oid:" + oid;
      JSCore.Api("video.delete", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Поиск видеозаписей по заданной подстроке
    /// </summary>
    /// <param name="q">Поисковый запрос</param>
    /// <param name="sort">Сортировка результатов: 1 — по длительности ролика, 2 — по дате добавления, если поле пустое — сортировать по релевантности</param>
    /// <param name="hd">Если указано значение 1, то будут возвращены только видеозаписи высокой HD-четкости, если 0, то все записи</param>
    /// <param name="count">Количество возвращаемых записей</param>
    /// <param name="offset">Смещение, необходимое для выборки определенного подмножества записей</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoSearch(string q, SortType sort, int hd, int count, int offset, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // sort is sent as its number, the code the API expects. q is always sent, even when empty.
      string strArg = "q:" + q
                      + ((sort.ToString() == string.Empty) || (sort.ToString() == "-1") ? string.Empty : ";sort:" + (int)sort)
                      + ((hd.ToString() == string.Empty) || (hd.ToString() == "-1") ? string.Empty : ";hd:" + hd)
                      + ((count.ToString() == string.Empty) || (count.ToString() == "-1") ? string.Empty : ";count:" + count)
                      + ((offset.ToString() == string.Empty) || (offset.ToString() == "-1") ? string.Empty : ";offset:" + offset);
      JSCore.Api("video.search", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Возвращает список видеозаписей, на которых был отмечен пользователь.
    /// </summary>
    /// <param name="uid">Идентификатор пользователя, отмеченного на видеозаписи</param>
    /// <param name="offset">Смещение, необходимое для выборки определенного подмножества видеозаписей</param>
    /// <param name="count">Количество возвращаемых записей</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoGetUserVideoS(int uid, int offset, int count, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // If uid is -1, the string starts with ";offset:" or ";count:".
      string strArg = (((uid.ToString() == string.Empty) || (uid.ToString() == "-1"))
                       ? string.Empty
                       : "uid:" + uid)
                      + ((offset.ToString() == string.Empty) || (offset.ToString() == "-1") ? string.Empty : ";offset:" + offset)
                      + ((count.ToString() == string.Empty) || (count.ToString() == "-1") ? string.Empty : ";count:" + count);
      JSCore.Api("video.getUserVideoS", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Получение списка комментариев к видеозаписи
    /// </summary>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="owner_id">Идентификатор владельца видеозаписи</param>
    /// <param name="offset">Смещение, необходимое для выборки определенного подмножества комментариев</param>
    /// <param name="count">Количество комментариев, которые необходимо вернуть</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoGetComments(int vid, int owner_id, int offset, int count, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // vid is always sent. owner_id, offset and count are left out when -1.
      string strArg = "vid:" + vid
                      + (((owner_id.ToString() == string.Empty) || (owner_id.ToString() == "-1") ? string.Empty : ";owner_id:" + owner_id))
                      + ((offset.ToString() == string.Empty) || (offset.ToString() == "-1") ? string.Empty : ";offset:" + offset)
                      + ((count.ToString() == string.Empty) || (count.ToString() == "-1") ? string.Empty : ";count:" + count);
      JSCore.Api("video.getComments", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Создание нового комментария
    /// </summary>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="owner_id">Идентификатор владельца видеозаписи</param>
    /// <param name="message">Текст комментария</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoCreateComment(int vid, int owner_id, string message, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // message is always sent, even when empty. owner_id is left out when -1.
      string strArg = "vid:" + vid
                      + ((owner_id.ToString() == string.Empty) || (owner_id.ToString() == "-1") ? string.Empty : ";owner_id:" + owner_id)
                      + ";message:" + message;
      JSCore.Api("video.createComment", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Редактирование комментария
    /// </summary>
    /// <param name="owner_id">Идентификатор владельца видеозаписи</param>
    /// <param name="cid">Идентификатор комментария</param>
    /// <param name="message">Текст комментария</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoEditComment(int owner_id, string cid, string message, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // If owner_id is -1, the string starts with ";cid:".
      string strArg = (((owner_id.ToString() == string.Empty) || (owner_id.ToString() == "-1") ? string.Empty : "owner_id:" + owner_id))
                      + ";cid:" + cid
                      + ";message:" + message;
      JSCore.Api("video.editComment", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Удаление комментария к видеозаписи
    /// </summary>
    /// <param name="owner_id">Идентификатор владельца видеозаписи</param>
    /// <param name="cid">Идентификатор комментария</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoDeleteComment(int owner_id, int cid, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // If owner_id is -1, the string starts with ";cid:".
      string strArg = (((owner_id.ToString() == string.Empty) || (owner_id.ToString() == "-1") ? string.Empty : "owner_id:" + owner_id))
                      + ";cid:" + cid;
      JSCore.Api("video.deleteComment", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Получение информации о добавленных отметках для видеозаписи
    /// </summary>
    /// <param name="owner_id">идентификатор владельца видеозаписи</param>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoGetTags(int owner_id, int vid, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // If owner_id is -1, the string starts with ";vid:".
      string strArg = (((owner_id.ToString() == string.Empty) || (owner_id.ToString() == "-1") ? string.Empty : "owner_id:" + owner_id))
                      + ";vid:" + vid;
      JSCore.Api("video.getTags", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Добавление отметки к видеозаписи
    /// </summary>
    /// <param name="owner_id">Идентификатор владельца видеозаписи</param>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="uid">Идентификатор пользователя, которого необходимо отметить на видеозаписи</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoPutTag(int owner_id, int vid, int uid, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // If owner_id is -1, the string starts with ";vid:". vid and uid are always sent.
      string strArg = (((owner_id.ToString() == string.Empty) || (owner_id.ToString() == "-1") ? string.Empty : "owner_id:" + owner_id))
                      + ";vid:" + vid + ";uid:" + uid;
      JSCore.Api("video.putTag", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Удаление отметки к видеозаписи
    /// </summary>
    /// <param name="owner_id">Идентификатор владельца видеозаписи</param>
    /// <param name="vid">Идентификатор видеозаписи</param>
    /// <param name="tag_id">Идентификатор отметки</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoRemoveTag(int owner_id, int vid, int tag_id, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // If owner_id is -1, the string starts with ";vid:". vid and tag_id are always sent.
      string strArg = (((owner_id.ToString() == string.Empty) || (owner_id.ToString() == "-1") ? string.Empty : "owner_id:" + owner_id))
                      + ";vid:" + vid + ";tag_id:" + tag_id;
      JSCore.Api("video.removeTag", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }


    /// <summary>
    /// Сохранение видеозаписи
    /// </summary>
    /// <param name="name">Название видеозаписи. Если не задано, в качестве названия устанавливается «Clip #», где # — id видеозаписи</param>
    /// <param name="description">Описание видеозаписи</param>
    /// <param name="gid">Идентификатор группы, в которую сохраняется видеозапись</param>
    /// <param name="callback">Метод обратного вызова</param>
    public static void VideoSave(string name, string description, int gid, ResponseCallback callback)
    {
      string strCallback = callback.Method.ToString().Remove(0, 5);
      // All three parts can be left out. With every part left out, video.save is called with an
      // empty argument string.
      string strArg = (((name.ToString() == string.Empty) || (name.ToString() == "-1") ? string.Empty : "name:" + name))
                      + ((description.ToString() == string.Empty) || (description.ToString() == "-1") ? string.Empty : ";description:" + description)
                      + ((gid.ToString() == string.Empty) || (gid.ToString() == "-1") ? string.Empty : ";gid:" + gid);
      JSCore.Api("video.save", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
    }
  }
}
