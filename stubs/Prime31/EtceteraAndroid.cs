// Stand-in for Prime31's Etcetera Android plug-in (stubs/Prime31): local notifications kept in a list, shares logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class ScheduledNotification
    {
        public int id;
        public long secondsFromNow;
        public string text;
    }

    public static class EtceteraAndroid
    {
        private static readonly List<ScheduledNotification> pending = new List<ScheduledNotification>();
        private static int nextId = 1;

        public static IReadOnlyList<ScheduledNotification> pendingNotifications
        {
            get { return pending; }
        }

        // Returns the notification's id; ids count up from 1. The text is the subtitle, or the ticker text when the subtitle is empty.
        public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
        {
            string text = string.IsNullOrEmpty(subtitle) ? tickerText : subtitle;
            var n = new ScheduledNotification { id = nextId++, secondsFromNow = secondsFromNow, text = text };
            pending.Add(n);
            Debug.Log("Notification " + n.id + " scheduled in " + secondsFromNow + " s: " + title + " - " + text);
            return n.id;
        }

        public static void cancelNotification(int id)
        {
            int removed = pending.RemoveAll(n => n.id == id);
            Debug.Log(removed > 0 ? "Notification " + id + " cancelled" : "Notification " + id + " not pending, nothing cancelled");
        }

        public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string pathToImage)
        {
            Debug.Log("Share: text \"" + text + "\", subject \"" + subject + "\", file " + pathToImage);
        }

        internal static void ResetState()
        {
            pending.Clear();
            nextId = 1;
        }
    }
}
