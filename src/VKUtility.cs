/*
 * Connects the game to the VK API through one persistent MonoBehaviour. It requests launch
 * parameters, fetches user names and posts queued wall messages with optional images, and it
 * reports results through static events. Init starts the parameter request: JSCore calls
 * GetAppParam once per pair, then GetAppParamCompleted builds vkAppParams. WallPost and
 * WallPostWithImage only enqueue. Update starts the head item once vkAppParams exists and no post
 * is running. An image post chains GetPhotoUploadServer, the VKRequests upload, SaveWallPhoto and
 * PostWithImage, and each failure branch or final callback dequeues the item and clears isPosting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using JsonFx.Json;
using UnityEngine;
using VK.Core;
using VK.VKApi;
using System.Text.RegularExpressions;


public sealed class VKUtility : MonoBehaviour
{
	private static VKUtility instance;
	/// <summary>
	/// Returns the cached component. Otherwise it searches the scene, and if none is found it
	/// creates one on a new GameObject that survives scene loads.
	/// </summary>
	public static VKUtility Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(VKUtility)) as VKUtility;
			}

			if (instance == null)
			{
				GameObject go = new GameObject("VKUtility");
				instance = go.AddComponent(typeof(VKUtility)) as VKUtility;
				DontDestroyOnLoad(go);
			}

			return instance;
		}
	}

	/// <summary>
	/// Taken from the scene in Init; UrlPhotoToUploadReceived uses it for the image upload.
	/// </summary>
	private VKRequests vkRequests;
    /// <summary>
    /// Set when Update starts a post and cleared by whichever callback ends it. While it is true,
    /// no other post starts.
    /// </summary>
    private bool isPosting;
    /// <summary>
    /// Filled one pair per GetAppParam call, then read once by GetAppParamCompleted.
    /// </summary>
    private Dictionary<string, string> appParams = new Dictionary<string, string>();
    /// <summary>
    /// The head item is the post in progress. Callbacks read it with Peek and remove it only when
    /// that post ends.
    /// </summary>
    private Queue<VKWallAttachments> vkWallAttachments = new Queue<VKWallAttachments>();

    /// <summary>
    /// Stays null until GetAppParamCompleted runs, and Update starts no post before then.
    /// </summary>
    public VKAppParams vkAppParams{get; private set;}
    /// <summary>
    /// Вызывается после получения параметров приложения 
    /// </summary>
    public static event Action<VKAppParamsReceivedEventArgs> AppParamsReceived;
    /// <summary>
    /// Вызывается после получения имени пользователя 
    /// </summary>
    public static event Action<VKUserName> UserNameReceived;
    /// <summary>
    /// Вызывается после размещения статуса на стене 
    /// </summary>
    public static event Action WallPostSaved;
    /// <summary>
    /// Вызывается если возникает ошибка 
    /// </summary>
    public static event Action<VKError> ErrorOccurred;

    /// <summary>
    /// Must run before posting: Update waits for vkAppParams, whose ViewerId the posts use.
    /// </summary>
    public void Init()
    {
		// GetAppParam and GetAppParamCompleted are referenced only by these string names, so
		// renaming either method breaks the link.
		JSCore.GameObjName = gameObject.name;
		JSCore.GetParams("GetAppParam", "GetAppParamCompleted");

		// Takes the first VKRequests found in the scene. If there is none, indexing [0] throws
		// IndexOutOfRangeException.
		vkRequests = (VKRequests)FindSceneObjectsOfType(typeof(VKRequests))[0];

    }
    /// <summary>
    /// Получить пользователя для запроса его имени. Если все прошло успешно, соответсвующее событие будет вызвано.
    /// </summary>
    /// <param name="userId">ID пользователя</param>
    /// <param name="nameCase">Склонение по дележам</param>
    public void GetUserName(int userId, NameCase nameCase)
    {
        // The flags are OR-combined into one field set, and the response goes to UserNameResponse.
        VKUsers.GetProfiles(userId.ToString(), UsrFields.first_name | UsrFields.last_name, nameCase, UserNameResponse);
    }

    public void WallPost(string message)
    {
        // Only queues the post; Update sends it on a later frame.
        vkWallAttachments.Enqueue(new VKWallAttachments(message));
    }

    public void WallPostWithImage(string message, string image)
    {
        vkWallAttachments.Enqueue(new VKWallAttachments(message, image));
    }
    
    void OnApplicationQuit()
    {
        // Clears the static cache, so a later Instance access searches the scene again.
        instance = null; 
    }

    /// <summary>
    /// Only one post runs at a time, and none before the launch parameters have arrived. The item
    /// stays queued (Peek) until a callback finishes or fails it, and then Dequeue removes it.
    /// </summary>
    void Update()
    {
        if(!isPosting && vkWallAttachments.Count > 0 && vkAppParams != null)
        {
            Debug.Log("New Posting process have been started");
            VKWallAttachments attachments = vkWallAttachments.Peek();
            // An empty path counts the same as null here, so the item is posted as text only.
            if(!string.IsNullOrEmpty(attachments.PathToPhoto))
            {
                Debug.Log("attachments.PathToPhoto != null");
                VKWall.GetPhotoUploadServer(UrlPhotoToUploadReceived);
            }
            else
            {
                Debug.Log("attachments.PathToPhoto == null");
                VKWall.Post(vkAppParams.ViewerId, attachments.Message, WallPostWasSaved);
            }
            
            isPosting = true;
        }
    }

    /// <summary>
    /// Each raiser checks for null because an event with no subscribers is null, and invoking it
    /// would throw.
    /// </summary>
    private void OnAppParamsResponced(VKAppParamsReceivedEventArgs args)
    {
      if(AppParamsReceived != null)
      {
        AppParamsReceived(args);
      }
    }

    private void OnUserNameReceived(VKUserName obj)
    {
      if(UserNameReceived != null)
      {
        UserNameReceived(obj);
      }
    }

    private void OnWallPostSaved()
    {
      if(WallPostSaved != null)
      {
        WallPostSaved();
      }
    }

    private void OnErrorOccurred(VKError error)
    {
      if(ErrorOccurred != null)
      {
        ErrorOccurred(error);
      }
    }

    private void AlertInBrowser(string s)
    {
      JSCore.Alert(s);
      JSCore.ShowUnity();
    }

    private void UrlPhotoToUploadReceived(string response)
    {
        Debug.Log("UrlPhotoToUploadReceived()");
        // Returns null when the XML can't be read, which sends control to the failure branch.
        VKUrlPhotoToUpload url = XmlDeserialize<VKUrlPhotoToUpload>(response);
        if (url != null)
        {
            Debug.Log("url != null");
            VKWallAttachments attachments = vkWallAttachments.Peek();
            // Loads by path from Resources and gives null when nothing is found there.
            Texture2D icon = (Texture2D)Resources.Load(attachments.PathToPhoto);
            if (icon != null)
            {
                Debug.Log("icon != null");
                Debug.Log("vkRequests==null : " + (vkRequests == null));
                // Uploads the texture to the server's upload URL and passes the result to
                // PhotoUploadedToWall.
                vkRequests.UploadPhotoToWall(url.UploadUrl, icon, PhotoUploadedToWall);
            }
            else
            {
                Debug.LogError("Picture to upload not found");
                // Clearing the flag and dequeuing lets Update start the next queued post on a
                // later frame.
                isPosting = false;
                vkWallAttachments.Dequeue();
                OnErrorOccurred(VKError.WallPostError);
            }
        }
        else
        {
            Debug.Log("url == null");
            isPosting = false;
            vkWallAttachments.Dequeue();
            OnErrorOccurred(VKError.WallPostError);
        }
    }

    private void PhotoUploadedToWall(string response)
    {
        Debug.Log("PhotoUploadedToWall()");
        // This response is JSON, unlike the other VK responses here, which are XML.
        VKWallPhotoUploaded photoUploaded = JsonDeserialize<VKWallPhotoUploaded>(response);        
        if (photoUploaded != null)
        {
            Debug.Log("photoUploaded != null");
            // mid is sent as uid, together with the server, photo and hash taken from the upload
            // result.
            VKWall.SaveWallPhoto(photoUploaded.mid, photoUploaded.server, photoUploaded.photo, photoUploaded.hash, PhotoWasSavedToWall);
        }
        else
        {
            isPosting = false;
            vkWallAttachments.Dequeue();
            OnErrorOccurred(VKError.WallPostError);
        }
    }

    private void PhotoWasSavedToWall(string response)
    {
        Debug.Log("PhotoWasSavedToWall()");
        // XML element names can't begin with a digit, so a tag such as <0 pid="1"/> becomes <El0
        // pid="1"/> to match XmlElement("El0").
        response = Regex.Replace(response, @"(<)([0-9]+)", @"$1El$2"); 
        VKPhotoWasSavedToWall photoSaved = XmlDeserialize<VKPhotoWasSavedToWall>(response);
        if(photoSaved != null)
        {
            Debug.Log("photoSaved != null");
            // Only the first saved photo is used, and its Id goes into the post's attachments.
            VKSavedPhotoToWall p = photoSaved.Items[0];
            VKWallAttachments attachments = vkWallAttachments.Peek();
            VKWall.PostWithImage(vkAppParams.ViewerId, attachments.Message, p.Id, WallPostWasSaved);
        }
        else
        {
            isPosting = false;
            vkWallAttachments.Dequeue();
            OnErrorOccurred(VKError.WallPostError);
        }

    }

    /// <summary>
    /// Ends both text-only and image posts, on success or failure alike: it dequeues, clears the
    /// flag and calls ShowUnity after the HideUnity in VKWall.
    /// </summary>
    private void WallPostWasSaved(string response)
    {
        Debug.Log("WallPostWasSaved()");
        VKWallPostSaved wallPostSaved = XmlDeserialize<VKWallPostSaved>(response);
        if(wallPostSaved != null)
        {
            Debug.LogWarning(wallPostSaved.PostId);
            OnWallPostSaved();
        }
        else
        {
            OnErrorOccurred(VKError.WallPostError);
        }

        vkWallAttachments.Dequeue();
        isPosting = false;
        JSCore.ShowUnity();
    }
	
	private void GetAppParam(string nameValue)
    {
    	// Splits on every '=', so "a=b=c" stores "b". Text with no '=' makes arr[1] throw, and a
    	// repeated name makes Add throw ArgumentException.
    	string[] arr = nameValue.Split('=');
        appParams.Add(arr[0], arr[1]);
    }
	
	private void GetAppParamCompleted()
    {
		// Built from every pair collected so far, then announced to AppParamsReceived subscribers.
		vkAppParams = new VKAppParams(appParams);
      	OnAppParamsResponced(new VKAppParamsReceivedEventArgs{AppParams = vkAppParams});
    }

    private void UserNameResponse(string response)
    {
        // Renames numeric tags to El-prefixed names, so the first entry binds as El0.
        response = Regex.Replace(response, @"(<)([0-9]+)", @"$1El$2");
        
        VKResponseUserName m = XmlDeserialize<VKResponseUserName>(response);
        if(m != null)
        {
            // Only the first returned user is reported.
            VKUserName u = m.Items[0];
            OnUserNameReceived(u);
        }
        else
        {
            OnErrorOccurred(VKError.UserNameReceiveError);
        }
    }

    /// <summary>
    /// DTDs are rejected. XmlSerializer wraps read errors in InvalidOperationException, which is
    /// caught so the method returns null on bad XML.
    /// </summary>
    private T XmlDeserialize<T> (string response) where T: class
    {
        T result = default(T);
        var dserializer = new XmlSerializer(typeof(T));
        TextReader txtreader = new StringReader(response);
        try
        {
            XmlReader xmlReader = XmlReader.Create(txtreader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
            result = (T)dserializer.Deserialize(xmlReader);
        }
        catch (InvalidOperationException e)
        {
            LogDeserializationError(e, response);
        }
        return result;
    }

    /// <summary>
    /// Catches any exception, logs it and returns null, so callers only need a null check.
    /// </summary>
    private T JsonDeserialize<T>(string response) where T: class
    {
        T result = default(T);
        JsonReader reader = new JsonReader(response);
        try
        {
            result = (T)reader.Deserialize(typeof(T));
        }
        catch (Exception e)
        {
            LogDeserializationError(e, response);
        }
        
        return result;
    }

    /// <summary>
    /// Logs the stack trace and the raw response, so a failed parse can be checked against what was
    /// received.
    /// </summary>
    private void LogDeserializationError(Exception exception, string response)
    {
        Debug.LogError("Could not deserialize VK response");
        Debug.LogError(exception.StackTrace);
        Debug.LogError("Response: " + response);
    }
}
