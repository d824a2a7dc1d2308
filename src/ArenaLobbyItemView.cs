using UnityEngine;
/// <summary>
/// вью для айтема в списке противников на арене
/// </summary>
public class ArenaLobbyItemView : UIListItemContainer
{
    /// <summary>
    /// имя противника
    /// </summary>
    public SpriteText friendName;
    /// <summary>
    /// изображение вражеского пета         
    /// </summary>
    public SimpleSprite avatarSprite;
    /// <summary>
    /// The opponent shown in this list item.
    /// </summary>
    public ArenaLobbyUserInfo userInfo;
}
