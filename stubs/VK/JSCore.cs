// Stand-in for the VK SDK's JavaScript bridge (VK.Core: JSCore, ResponseCallback): no page, no network; answers come from
// settings and reach the GameObject named GameObjName by SendMessage on a later frame, as the page's calls would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using UnityEngine;

namespace VK.Core
{
    public delegate void ResponseCallback(string response);

    public static class JSCore
    {
        private static readonly Queue<KeyValuePair<string, string>> pending = new Queue<KeyValuePair<string, string>>();
        private static readonly List<WallPost> wallPosts = new List<WallPost>();
        private static JSCoreBridge bridge;
        private static int lastId;

        static JSCore()
        {
            ViewerId = Environment.GetEnvironmentVariable("VK_VIEWER_ID");
            AuthKey = Environment.GetEnvironmentVariable("VK_AUTH_KEY");
            FirstName = Environment.GetEnvironmentVariable("VK_FIRST_NAME");
            LastName = Environment.GetEnvironmentVariable("VK_LAST_NAME");
            OtherAppParams = new Dictionary<string, string>();
            OtherAppParams["is_app_user"] = "1";
            OtherAppParams["language"] = "0";
            UnityShown = true;
        }

        // App parameters sent as viewer_id and auth_key; null or empty leaves the parameter out.
        public static string ViewerId { get; set; }

        public static string AuthKey { get; set; }

        // The viewer's name in profile answers; with neither set, the profile call answers an error.
        public static string FirstName { get; set; }

        public static string LastName { get; set; }

        // Further app parameters (name, value) sent after viewer_id and auth_key.
        public static Dictionary<string, string> OtherAppParams { get; set; }

        public static string GameObjName { get; set; }

        public static bool UnityShown { get; private set; }

        // Wall posts made through wall.post, oldest first.
        public static List<WallPost> WallPosts
        {
            get { return wallPosts; }
        }

        public static void GetParams(string paramCallback, string completeCallback)
        {
            if (!string.IsNullOrEmpty(ViewerId))
            {
                Send(paramCallback, "viewer_id=" + ViewerId);
            }
            if (!string.IsNullOrEmpty(AuthKey))
            {
                Send(paramCallback, "auth_key=" + AuthKey);
            }
            foreach (KeyValuePair<string, string> pair in OtherAppParams)
            {
                Send(paramCallback, pair.Key + "=" + pair.Value);
            }
            Send(completeCallback, null);
        }

        // args is "key:value;key:value"; the answer (XML, as the game's readers expect) goes to callbackName.
        public static void Api(string method, string args, string callbackName)
        {
            Dictionary<string, string> arg = ParseArgs(args);
            string answer;
            switch (method)
            {
                // Answers with one profile built from FirstName and LastName, echoing the uids
                // argument whatever ids were asked for, whereas the real method looks up each
                // requested user.
                case "getProfiles":
                    if (string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName))
                    {
                        answer = Error(113, "Invalid user id");
                        break;
                    }
                    answer = "<response><0 uid=\"" + Xml(Get(arg, "uids")) + "\" first_name=\"" + Xml(FirstName)
                             + "\" last_name=\"" + Xml(LastName) + "\"/></response>";
                    break;
                case "photos.getWallUploadServer":
                    answer = "<response upload_url=\"" + Xml(VK.VKApi.VKRequests.UploadUrl) + "\"/>";
                    break;
                // The server, photo and hash arguments are ignored and no photo is stored; the
                // answer only numbers a new photo id, while the real VK method saves the uploaded
                // photo.
                case "photos.saveWallPhoto":
                    int pid = ++lastId;
                    string owner = Get(arg, "uid");
                    answer = "<response><0 pid=\"" + pid + "\" id=\"photo" + Xml(owner) + "_" + pid + "\" owner_id=\"" + Xml(owner)
                             + "\"/></response>";
                    break;
                // The post is kept in memory in WallPosts and never reaches VK, whereas the real
                // method publishes it on the wall.
                case "wall.post":
                    var post = new WallPost
                    {
                        PostId = ++lastId,
                        OwnerId = Get(arg, "owner_id"),
                        Message = Get(arg, "message"),
                        Attachments = Get(arg, "attachments")
                    };
                    wallPosts.Add(post);
                    answer = "<response post_id=\"" + post.PostId + "\"/>";
                    break;
                default:
                    answer = Error(3, "Unknown method passed");
                    break;
            }
            Send(callbackName, answer);
        }

        public static void Alert(string message)
        {
            Debug.Log("VK alert: " + message);
        }

        public static void ShowUnity()
        {
            UnityShown = true;
        }

        public static void HideUnity()
        {
            UnityShown = false;
        }

        // Called each frame by the bridge: delivers what was asked before this frame.
        internal static void DeliverPending()
        {
            for (int count = pending.Count; count > 0; count--)
            {
                KeyValuePair<string, string> message = pending.Dequeue();
                GameObject target = GameObjName == null ? null : GameObject.Find(GameObjName);
                if (target == null)
                {
                    Debug.LogError("VK: no GameObject named " + GameObjName + " for " + message.Key);
                    continue;
                }
                target.SendMessage(message.Key, message.Value);
            }
        }

        private static void Send(string callbackName, string value)
        {
            if (bridge == null)
            {
                var go = new GameObject("VK.JSCore");
                UnityEngine.Object.DontDestroyOnLoad(go);
                bridge = go.AddComponent<JSCoreBridge>();
            }
            pending.Enqueue(new KeyValuePair<string, string>(callbackName, value));
        }

        private static Dictionary<string, string> ParseArgs(string args)
        {
            var result = new Dictionary<string, string>();
            string key = null;
            foreach (string part in (args ?? string.Empty).Split(';'))
            {
                int colon = part.IndexOf(':');
                string name = colon > 0 ? part.Substring(0, colon).Trim() : null;
                if (name != null && IsKey(name) && !result.ContainsKey(name) && (key != "message" || name == "attachments"))
                {
                    key = name;
                    result[key] = part.Substring(colon + 1);
                }
                else if (key != null)
                {
                    result[key] += ";" + part;
                }
            }
            return result;
        }

        private static bool IsKey(string name)
        {
            switch (name)
            {
                case "uids":
                case "fields":
                case "name_case":
                case "uid":
                case "server":
                case "photo":
                case "hash":
                case "owner_id":
                case "message":
                case "attachments":
                    return true;
                default:
                    return false;
            }
        }

        private static string Get(Dictionary<string, string> args, string key)
        {
            string value;
            return args.TryGetValue(key, out value) ? (key == "message" ? value : value.Trim()) : null;
        }

        private static string Error(int code, string text)
        {
            return "<error><error_code>" + code.ToString(CultureInfo.InvariantCulture) + "</error_code><error_msg>" + Xml(text)
                   + "</error_msg></error>";
        }

        private static string Xml(string value)
        {
            return SecurityElement.Escape(value ?? string.Empty);
        }

        public class WallPost
        {
            public int PostId { get; set; }
            public string OwnerId { get; set; }
            public string Message { get; set; }
            public string Attachments { get; set; }
        }
    }

    internal class JSCoreBridge : MonoBehaviour
    {
        private void Update()
        {
            JSCore.DeliverPending();
        }
    }
}
