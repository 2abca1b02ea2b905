/*
 * Shows a tiny two-button popup asking whether notifications are allowed. Either answer saves the
 * choice, removes the popup and then reports the answer through the callback. Choosing No also
 * clears all local notifications. The popup is returned as soon as it is added, before the user
 * answers.
 */
namespace peldador.MedievalToyWars.Views
{
    using peldador.NotificationServices;
    using peldador.Utils;
    using peldador.Utils.LayerSystem;

    public static class NotificationPermissionDialogCreator
    {
        /// <summary>
        /// Receives true for the Yes button and false for the No button.
        /// </summary>
        public delegate void NotificationPermissionDialogResult(bool allowed);

        /// <summary>
        /// The lambdas capture popupView, so each button removes the very popup it belongs to.
        /// </summary>
        public static PopupView ShowDialog(NotificationPermissionDialogResult result)
        {
            // Instantiate the view
            PopupView popupView = ViewLoader.Instance.LoadView(ViewsNames.PopupView).GetComponent<PopupView>();

            // Add the layer on top
            LayerManager.Instance.AddLayerOnTop(popupView.gameObject, true, new PopupDatapack
                (
                    PopupType.TwoButtons,
                    PopupSizes.Tiny,
                    LocalizationManager.GetText("INTERFACE", "NOTIFICATION_PERMISSION_QUESTION"),
                    new PopupDatapack.ButtonDefinition[]
                    {
                        new PopupDatapack.ButtonDefinition(LocalizationManager.GetText("INTERFACE", "NO_TEXT").ToUpperInvariant(), 
                            () => 
                        {
                            // Cancel all the local notifications
                            NotificationsCentral.ClearLocalNotifications();
                            // The saved choice is written before the popup goes away, so the
                            // callback already sees it.
                            SaveManagerAdditions.SetIsNotificationAllowed(false);

                            LayerManager.Instance.RemoveLayer(popupView.gameObject, false, true);
                            // The callback runs after the layer removal has been requested.
                            result(false);
                        }, true),
                        new PopupDatapack.ButtonDefinition(LocalizationManager.GetText("INTERFACE", "YES_TEXT").ToUpperInvariant(), 
                            () =>
                        {
                            // Yes does not schedule or restore any notifications here; it only
                            // records the choice.
                            SaveManagerAdditions.SetIsNotificationAllowed(true);
                            LayerManager.Instance.RemoveLayer(popupView.gameObject, false, true);

                            result(true);
                        }, false)
                    }
                ), 
                false, false);

            // Return the shown view
            return popupView;
        }
    }
}
