/*
 * Reports to the backend, through AccountManager, how a notification was handled on this device.
 * Each report carries the device id stored in Settings. One method covers notifications identified
 * by a bunch id and the other covers promo code notifications.
 */
using DalneDor.Common;
using DalneDor.Models.Services;
using DalneDor.Services;
using DalneDor.Services.Response;
using System;
using System.Threading.Tasks;

namespace DalneDor.Helpers
{
    public class PushNotification
    {
        public async Task<ResponseMessage> SaveNotificationTrackingStatus(int notificationBunchId, int trackingStatus)
        {
            // Created before the call so the catch path returns a non-null default instead of the
            // awaited result.
            var response = new ResponseMessage();
            try
            {
                // Settings.DeviceId is null if it was never stored, and is sent as such.
                response = await AccountManager.UpdateOtherNotificationTrackingStatus(new TrackingOtherNotification { TrackingStatus = trackingStatus, DeviceId = Settings.DeviceId, NotificaionBunchId = notificationBunchId });
                
                return response;
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
                return response;
            }

        }

        /// <summary>
        /// Promo code reports carry no bunch id, only the status and the device.
        /// </summary>
        public async Task<ResponseMessage> SavePromoCodeNotificationStatus(int trackingStatus)
        {
            var response = new ResponseMessage();
            try
            {
                response = await AccountManager.UpdateNotificationTrackingStatus(new TrackingPromoCodeNotification { TrackingStatus = trackingStatus, DeviceId = Settings.DeviceId });

                return response;
            }
            catch (Exception ex)
            {
                // Failures are only logged; callers receive the empty default response.
                LogManager.Savelog(ex.StackTrace, ex.Message);
                return response;
            }
        }

    }
}
