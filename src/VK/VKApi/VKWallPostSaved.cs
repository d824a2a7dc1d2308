/*
 * Reads the post_id attribute of the response root into PostId, kept as a string.
 */
using System;
using System.Xml.Serialization;

namespace VK.VKApi
{
  [Serializable]
  [XmlRoot("response")]
  public class VKWallPostSaved
  {
    [XmlAttribute("post_id")]
    public string PostId;
  }
}
