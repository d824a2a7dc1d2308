// Stand-in for the VK SDK's API part (VK.VKApi) that the game's src/VK files and VKUtility use: VKUsers, VKRequests
// and the enums; calls go through the JSCore stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VK.Core;

namespace VK.VKApi
{
    public enum VKError
    {
        WallPostError,
        UserNameReceiveError
    }

    public enum NameCase
    {
        nom_Default
    }

    [Flags]
    public enum UsrFields
    {
        first_name = 1,
        last_name = 2
    }

    public enum SortType
    {
    }

    public enum VKLanguageType
    {
    }

    public static class VKUsers
    {
        public static void GetProfiles(string uids, UsrFields fields, NameCase nameCase, ResponseCallback callback)
        {
            string strCallback = callback.Method.ToString().Remove(0, 5);
            string strArg = "uids:" + uids
                            + ";fields:" + fields.ToString().Replace(" ", string.Empty)
                            + ";name_case:" + nameCase;
            JSCore.Api("getProfiles", strArg, strCallback.Substring(0, strCallback.IndexOf('(')));
        }
    }

    // Uploads the image to the upload URL; the stand-in records it and answers the upload's JSON on the next frame.
    public class VKRequests : MonoBehaviour
    {
        public const string UploadUrl = "vk-stand-in://upload";

        private static readonly List<PhotoUpload> uploads = new List<PhotoUpload>();
        private static int lastId;

        // Photos uploaded, oldest first.
        public static List<PhotoUpload> Uploads
        {
            get { return uploads; }
        }

        // The requests object outlives the start scene: VKUtility finds it once and posts from any later scene.
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void UploadPhotoToWall(string url, Texture2D image, ResponseCallback callback)
        {
            var upload = new PhotoUpload { Url = url, Image = image, Photo = "photo" + ++lastId, Hash = "hash" + lastId };
            uploads.Add(upload);
            int mid;
            int.TryParse(JSCore.ViewerId, out mid);
            string response = "{\"server\":1,\"photo\":\"" + upload.Photo + "\",\"hash\":\"" + upload.Hash + "\",\"mid\":" + mid + ",\"gid\":0}";
            StartCoroutine(Answer(callback, response));
        }

        private IEnumerator Answer(ResponseCallback callback, string response)
        {
            yield return null;
            callback(response);
        }

        public class PhotoUpload
        {
            public string Url { get; set; }
            public Texture2D Image { get; set; }
            public string Photo { get; set; }
            public string Hash { get; set; }
        }
    }
}
