/*
 * Declares two enumerations: screen orientation lock choices, and notification kinds.
 */
using System.Drawing;
using Color = Xamarin.Forms.Color;

namespace WaterApp
{
    public enum OrientationLock
    {
        /// <summary>
        /// Unspecified is value zero, so it is the default OrientationLock.
        /// </summary>
        Unspecified,
        Portrait,
        Landscape,
        ForwardLandscape,
        ReverseLandscape
    }
    public enum NotificationType
    {
        Confirmation,
        Notification,
        Success,
        Error,
            Warning
        }
}
