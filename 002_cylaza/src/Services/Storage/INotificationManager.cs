using System;

namespace cylaza.Services.Storage
{
    /// <summary>
    /// Local notifications provided by the platform (DependencyService). A call with cancel set
    /// removes the notification with that id.
    /// </summary>
    public interface INotificationManager
    {
        void SendNotification(string title, string message, DateTime when, int id);
        void SendNotification(string title, string message, DateTime when, int id, bool cancel);
    }
}
