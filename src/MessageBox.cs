/*
 * Keeps a static queue of message boxes and shows them one at a time. Show queues a box built from
 * view data and, on first use, creates a MessageBoxManager that lives across scene loads. That
 * manager calls ProcessMessageBoxQueue every 0.2 seconds, which gives the front box a view prefab
 * and later drops it. Views listen to TextChanged and Closed, so Close both removes the box from
 * the queue and destroys its view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageBox
{
    /// <summary>
    /// Only index 0 ever gets a view; every other entry waits for its turn at the front.
    /// </summary>
    private static List<MessageBox> queue = new List<MessageBox>();
    private string text;

    // Менеджер необходим для определения жизненного цикла MessageBox.
    private static MessageBoxManager manager;

    public event EventHandler TextChanged;
    public event EventHandler Closed;

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            OnTextChanged(new EventArgs());
        }
    }

    public MessageBoxViewData ViewInitializer { get; private set; }

    public DialogResult Result { get; set; }

    public MonoBehaviour View { get; private set; }

    public bool Important { get; private set; }

    public static MessageBox Show(MessageBoxViewData viewInitializer, bool important = false)
    {
        if (!FindManager())
        {
            CreateManager();
        }

        var message = new MessageBox
                          {
                              ViewInitializer = viewInitializer,
                              Important = important
                          };

        // When the front box is already on screen, the new box goes right behind it instead of at
        // the end; e.g. with [A shown, B], a new C gives [A, C, B].
        if (queue.Count > 0 && queue[0].View != null)
        {
            queue.Insert(1, message);
        }
        else
        {
            queue.Add(message);
        }

        return message;
    }

    public static MessageBox[] GetQueue()
    {
        return queue.ToArray();
    }

    public static void CleanQueueFromNotImportant()
    {
        queue.RemoveAll(mb => !mb.Important);
    }

    /// <summary>
    /// Acts on the front box only. A box with no view but with a result is dropped, and a box with
    /// no view and no result gets a view. A destroyed view compares equal to null under Unity's
    /// equality, so a box whose view was destroyed is removed here.
    /// </summary>
    public static void ProcessMessageBoxQueue()
    {
        if (queue.Count > 0)
        {
            var message = queue[0];

            if (message.View == null && message.Result != DialogResult.None)
            {
                queue.Remove(message);
            }
            else if (message.View == null && message.Result == DialogResult.None)
            {
                CreateMessageBoxView(message);
            }
        }
    }

    public void Close()
    {
        if (queue.Count > 0)
            queue.Remove(this);

        OnClosed(new EventArgs());
    }

    private static void CreateMessageBoxView(MessageBox message)
    {
        // The checks run from most derived to base, since MessageBoxMedalEarned derives from
        // MessageBoxShare and that from MessageBoxInfo; testing a base type first would load the
        // base prefab for the subclass.
        GameObject messageObject = null;

        //если это MessageBoxMedalEarned
        if (message.ViewInitializer is MessageBoxMedalEarned)
        {
            messageObject = UnityEngine.Object.Instantiate(Resources.Load("UI/MessageBoxMedalEarned")) as GameObject;
        }
        else
        //если это MessageBoxShare
        if (message.ViewInitializer is MessageBoxShare)
        {
            messageObject = UnityEngine.Object.Instantiate(Resources.Load("UI/MessageBoxShare")) as GameObject;
        }
        //если это MessageBoxInfo
        else if (message.ViewInitializer is MessageBoxInfo)
        {
            messageObject = UnityEngine.Object.Instantiate(Resources.Load("UI/MessageBoxInfo")) as GameObject;
        }
        //если это MessageBoxConfirm
        else if (message.ViewInitializer is MessageBoxConfirm)
        {
            messageObject = UnityEngine.Object.Instantiate(Resources.Load("UI/MessageBoxConfirm")) as GameObject;
        }
        //если это FiveDays
        else if (message.ViewInitializer is FiveDays)
        {
            messageObject = UnityEngine.Object.Instantiate(Resources.Load("UI/FiveDaysView")) as GameObject;
        }

        // The view script must be the first MonoBehaviour on the prefab root, because GetComponent
        // with the base type returns that one, and it must implement IMessageBoxView.
        var messageView = messageObject.GetComponent(typeof(MonoBehaviour)) as MonoBehaviour;
        var messageViewInitializer = messageView as IMessageBoxView;   
        messageViewInitializer.InitializeView(message);

        message.View = messageView;
    }

    private static void CreateManager()
    {
        var managaerObject = new GameObject("MessageBoxManager", typeof(MessageBoxManager));
        manager = managaerObject.GetComponent<MessageBoxManager>();

        // Ибо кругом сцены
        GameObject.DontDestroyOnLoad(managaerObject);
    }

    /// <summary>
    /// Uses the cached manager while it exists, and otherwise looks it up by the object name that
    /// CreateManager gives it, so that a second manager is not created.
    /// </summary>
    private static bool FindManager()
    {
        if (manager != null)
        {
            return true;
        }

        var managerObject = GameObject.Find("MessageBoxManager");

        if (managerObject == null)
        {
            return false;
        }

        manager = managerObject.GetComponent<MessageBoxManager>();
        return true;
    }

    private void OnClosed(EventArgs args)
    {
        if (Closed != null)
            Closed(this, args);
    }

    private void OnTextChanged(EventArgs args)
    {
        if (TextChanged != null)
            TextChanged(this, args);
    }
}
