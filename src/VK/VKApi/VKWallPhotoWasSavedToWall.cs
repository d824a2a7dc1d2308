/*
 * XML shapes for the response to saving a wall photo. The root's El0 children become
 * VKSavedPhotoToWall items, with every attribute kept as a string, and VKUtility reads only the Id
 * of the first item.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace VK.VKApi
{
  [Serializable]
  [XmlRoot("response")]
  public class VKPhotoWasSavedToWall
  {
    /// <summary>
    /// Binds only El0 elements, produced by VKUtility renaming numeric tags. Other El-prefixed
    /// elements are skipped by XmlSerializer.
    /// </summary>
    [XmlElement("El0", Form = XmlSchemaForm.Unqualified)]
    public VKSavedPhotoToWall[] Items;
  }


  [Serializable]
  public class VKSavedPhotoToWall
  {
    [XmlAttribute("pid")]
    public string pId;

    [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("aid")]
    public string aId;

    [XmlAttribute("owner_id")]
    public string OwnerId;

    [XmlAttribute("src")]
    public string Src;

    [XmlAttribute("src_big")]
    public string ScrBig;

    [XmlAttribute("src_small")]
    public string ScrSmall;

    [XmlAttribute("width")]
    public string Width;

    [XmlAttribute("height")]
    public string Height;

    [XmlAttribute("text")]
    public string Text;

    [XmlAttribute("created")]
    public string Created;
  }
}
