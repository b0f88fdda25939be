/*
 * Event payload carrying a notification's title and message text to subscribers.
 */
using System;

namespace SOLNERIO.Services
{
    public class NotificationEventArgs: EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
