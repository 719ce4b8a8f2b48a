/*
 * Keeps one shared list of title and description notices. AddNotice logs and appends each notice,
 * and GetLastNotice removes and returns the newest one, so notices come out last in, first out.
 */
using System.Collections.Generic;
using UnityEngine;

public static class NotificationController
{
    public static List<Notice> noticeQueue = new List<Notice>();

    public static void AddNotice(string title, string description)
    {
        Notice newNotice = new Notice();
        newNotice.title = title;
        newNotice.description = description;
        Debug.Log("------ADDING NOTICE TO QUEUE------");
        Debug.Log(title + " : " + description);
        noticeQueue.Add(newNotice);
    }

    public static Notice GetLastNotice()
    {

        // An empty queue makes this index -1 and throws, so callers must check noticeQueue.Count
        // first.
        Notice lastNotice = noticeQueue[noticeQueue.Count - 1];
        noticeQueue.RemoveAt(noticeQueue.Count - 1);

        return lastNotice;
    }

}

public class Notice
{
    public string title;
    public string description;
}
