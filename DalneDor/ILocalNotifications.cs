/*
 * Platform hook that shows a notification now or at a given time, and cancels one by its id.
 */
using System;

namespace DalneDor
{
    public interface ILocalNotifications
    {
        void Show(string title, string body, int id = 0);
        void Show(string title, string body, int id, DateTime notifyTime);
        void Cancel(int id);
    }
}
