/*
 * Turns a dictionary of launch parameters, name to string value, into typed properties.
 * VKAppParamNames holds the key strings that the constructor's switch matches. Each recognized key
 * sets one property, and unrecognized keys are ignored. The setters are private, so values are
 * fixed once construction ends. A key missing from the dictionary leaves its property at its
 * default: null for strings, 0 for ViewerId, false for IsAppUser and the 0 value for Language.
 */
using System.Collections.Generic;


namespace VK.VKApi
{
  /// <summary>
  /// Each constant serves as a case label in the VKAppParams constructor, so changing a value
  /// changes which incoming key fills the matching property.
  /// </summary>
  class VKAppParamNames
  {
    public const string ApiUrl = "api_url";
    public const string ApiId = "api_id";
    public const string Sid = "sid";
    public const string Secret = "secret";
    public const string GroupId = "group_id";
    public const string ViewerId = "viewer_id";
    public const string IsAppUser = "is_app_user";
    public const string ViewerType = "viewer_type";
    public const string AuthKey = "auth_key";
    public const string Language = "language";
    public const string ApiResult = "api_result";
    public const string ApiSettings = "api_settings";
    public const string Referrer = "referrer";
    public const string AccessToken = "access_token";
    public const string Hash = "hash";
  }


  public class VKAppParams
  {
    /// <summary>
    /// Makes one pass over every pair, and Dictionary keys are unique, so each property is set at
    /// most once. A null dictionary makes the foreach throw NullReferenceException.
    /// </summary>
    public VKAppParams(Dictionary<string, string> parameters)
    {
      foreach(KeyValuePair<string, string> pair in parameters)
      {
        switch(pair.Key)
        {
          case VKAppParamNames.AccessToken:
          {
            AccessToken = pair.Value;
            break;
          }
          case VKAppParamNames.ApiId:
          {
            ApiId = pair.Value;
            break;
          }
          case VKAppParamNames.ApiResult:
          {
            ApiResult = pair.Value;
            break;
          }
          case VKAppParamNames.ApiSettings:
          {
            ApiSettings = pair.Value;
            break;
          }
          case VKAppParamNames.ApiUrl:
          {
            ApiUrl = pair.Value;
            break;
          }
          case VKAppParamNames.AuthKey:
          {
            AuthKey = pair.Value;
            break;
          }
          case VKAppParamNames.GroupId:
          {
            GroupId = pair.Value;
            break;
          }
          case VKAppParamNames.Hash:
          {
            Hash = pair.Value;
            break;
          }
          case VKAppParamNames.IsAppUser:
          {
            // Only the exact string "0" gives false; "1", an empty string or any other text gives
            // true.
            IsAppUser = pair.Value == "0" ? false : true;
            break;
          }
          case VKAppParamNames.Language:
          {
            // int.Parse throws FormatException on text that isn't a number, and that exception
            // escapes the constructor. The cast accepts any int, including one that no
            // VKLanguageType member has.
            Language = (VKLanguageType)(int.Parse(pair.Value));
            break;
          }
          case VKAppParamNames.Referrer:
          {
            Referrer = pair.Value;
            break;
          }
          case VKAppParamNames.Secret:
          {
            Secret = pair.Value;
            break;
          }
          case VKAppParamNames.Sid:
          {
            Sid = pair.Value;
            break;
          }
          case VKAppParamNames.ViewerId:
          {
            // A non-numeric value, or one outside the int range, makes int.Parse throw, and that
            // ends construction.
            ViewerId = int.Parse(pair.Value);
            break;
          }
          case VKAppParamNames.ViewerType:
          {
            ViewerType = pair.Value;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Read-only outside this class and set only by the constructor's switch.
    /// </summary>
    public string ApiUrl {get; private set;}
    public string ApiId {get; private set;}
    public string Sid {get; private set;}
    public string Secret {get; private set;}
    public string GroupId {get; private set;}
    public int ViewerId {get; private set;}
    public string ViewerType {get; private set;}
    public string AuthKey {get; private set;}
    public string ApiResult {get; private set;}
    public string ApiSettings {get; private set;}
    public string Referrer {get; private set;}
    public string AccessToken {get; private set;}
    public string Hash {get; private set;}
    public bool IsAppUser {get; private set;}
    public VKLanguageType Language {get; private set;}
  }
}
