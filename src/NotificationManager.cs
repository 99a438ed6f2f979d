using System.Collections.Generic;
using UnityEngine;
using Jallara.Utilities;

/// <summary>
/// Queues messages and shows one popup at a time: the popup set for the message's type, activated
/// and filled. CloseButton hides it and shows the next.
/// </summary>
public class NotificationManager : SingletonBehaviour<NotificationManager>
{
    /// <summary>
    /// One entry per MESSAGE_TYPE, in its order; several types may share a popup.
    /// </summary>
    public List<NotificationPopup> popups = new List<NotificationPopup>();

    Queue<NotificationContent> messages = new Queue<NotificationContent>();
    NotificationPopup currentPopup;

    public static void AddMessage(NotificationContent _notification)
    {
        Instance.messages.Enqueue(_notification);
        if (Instance.currentPopup == null)
        {
            Instance.ShowNext();
        }
    }

    public void CloseButton()
    {
        if (currentPopup != null)
        {
            currentPopup.gameObject.SetActive(false);
            currentPopup = null;
        }
        ShowNext();
    }

    void ShowNext()
    {
        if (messages.Count == 0)
        {
            return;
        }
        NotificationContent next = messages.Dequeue();
        currentPopup = popups[(int)next.type];
        currentPopup.gameObject.SetActive(true);
        currentPopup.EnableWithContent(next);
    }
}
