/*
 * XML shape for a response root element named response whose upload_url attribute is read into
 * UploadUrl.
 */
using System;
using System.Xml.Serialization;


namespace VK.VKApi
{
  [Serializable]
  [XmlRoot("response")]
  public class VKUrlPhotoToUpload
  {
    [XmlAttribute("upload_url")]
    public string UploadUrl;
  }
}
