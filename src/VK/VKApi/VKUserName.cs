/*
 * XML shapes for a user-name response. The root's El0 child elements become VKUserName items, each
 * read from its uid, first_name and last_name attributes.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace VK.VKApi
{
  [Serializable]
  [XmlRoot("response")]
  public class VKResponseUserName
  {
    /// <summary>
    /// Only elements named El0 bind here. VKUtility renames numeric tags to El-prefixed names
    /// before deserializing.
    /// </summary>
    [XmlElement("El0", Form = XmlSchemaForm.Unqualified)]
    public VKUserName[] Items;
  }


  [Serializable]
	public class VKUserName
	{
		[XmlAttribute("uid")]
		public string UID;

		[XmlAttribute("first_name")]
		public string FirstName;

		[XmlAttribute("last_name")]
		public string LastName;
	}
}
