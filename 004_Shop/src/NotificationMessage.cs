/*
 * Serializable title and subtitle text of one notification.
 */
using System;

[Serializable]
public class NotificationMessage
{
    public string title;
    public string subtitle;
}
