/*
 * Reuses the mute toggle for the saved notification permission.
 */
using peldador.NotificationServices;

namespace peldador.MedievalToyWars.InterfaceElements
{
    /// <summary>Allows and refuses notifications; refusing also clears the ones already scheduled.</summary>
    public class NotificationButton : MuteButton
    {
        protected override bool IsOn
        {
            get { return SaveManagerAdditions.IsNotificationAllowed(); }
        }

        protected override void Switch()
        {
            if (IsOn)
            {
                // IsOn still reads the old state here and in the write below, so refusing clears
                // first and saves false.
                NotificationsCentral.ClearLocalNotifications();
            }

            SaveManagerAdditions.SetIsNotificationAllowed(!IsOn);
        }
    }
}
