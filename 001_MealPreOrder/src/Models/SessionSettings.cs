/*
 * Persists session and system state as named entries in the Plugin.Settings store that
 * CrossSettings.Current returns. Each static property reads its entry with GetValueOrDefault and
 * writes it with AddOrUpdateValue. The key is the property's own name, taken with nameof, and no
 * call order is required. Renaming a property changes its key, so anything saved under the old
 * name is no longer read. Getters return the built-in default until a value has been stored.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace MealPreOrder.Models
{

    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class SessionSettings
    {
        /// <summary>
        /// Inside this class, this property hides the AppSettings model class, so AppSettings here
        /// always means the settings store. The store is fetched from CrossSettings.Current on each
        /// access.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public static string AuditLogging
        {
            // Unset string entries like this one read as empty, so callers test for "" rather than
            // null.
            get => AppSettings.GetValueOrDefault(nameof(AuditLogging), "");
            // Each setter writes straight to the store, and each getter reads from it again, so a
            // read right after a write sees the new value.
            set => AppSettings.AddOrUpdateValue(nameof(AuditLogging), value);
        }
        public static bool RememberMe
        {
            get => AppSettings.GetValueOrDefault(nameof(RememberMe), false);
            set => AppSettings.AddOrUpdateValue(nameof(RememberMe), value);
        }
        public static bool IsReadOnly
        {
            get => AppSettings.GetValueOrDefault(nameof(IsReadOnly), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsReadOnly), value);
        }


        public static string SubmittedDate
        {
            // This entry and System_UpdatedDateTime default to null when nothing has been saved,
            // unlike the other string entries, which default to empty.
            get => AppSettings.GetValueOrDefault(nameof(SubmittedDate), null);
            set => AppSettings.AddOrUpdateValue(nameof(SubmittedDate), value);
        }
        public static string SchoolUrnUrl
        {
            get => AppSettings.GetValueOrDefault(nameof(SchoolUrnUrl), "");
            set => AppSettings.AddOrUpdateValue(nameof(SchoolUrnUrl), value);
        }
        public static string ConfigData
        {
            get => AppSettings.GetValueOrDefault(nameof(ConfigData), "");
            set => AppSettings.AddOrUpdateValue(nameof(ConfigData), value);
        }
        public static string LoggedInUser
        {
            get => AppSettings.GetValueOrDefault(nameof(LoggedInUser), "");
            set => AppSettings.AddOrUpdateValue(nameof(LoggedInUser), value);
        }
        public static string System_AlertMessage
        {
            get => AppSettings.GetValueOrDefault(nameof(System_AlertMessage), "");
            set => AppSettings.AddOrUpdateValue(nameof(System_AlertMessage), value);
        }
        public static string System_SchoolUrn
        {
            get => AppSettings.GetValueOrDefault(nameof(System_SchoolUrn), "");
            set => AppSettings.AddOrUpdateValue(nameof(System_SchoolUrn), value);
        }
        public static string System_UpdatedDateTime
        {
            get => AppSettings.GetValueOrDefault(nameof(System_UpdatedDateTime), null);
            set => AppSettings.AddOrUpdateValue(nameof(System_UpdatedDateTime), value);
        }
        public static bool System_IsDisabled
        {
            // Boolean entries such as this one read as false until they are first written.
            get => AppSettings.GetValueOrDefault(nameof(System_IsDisabled), false);
            set => AppSettings.AddOrUpdateValue(nameof(System_IsDisabled), value);
        }
        public static string System_IsDisabledMessageHtml
        {
            get => AppSettings.GetValueOrDefault(nameof(System_IsDisabledMessageHtml), "");
            set => AppSettings.AddOrUpdateValue(nameof(System_IsDisabledMessageHtml), value);
        }
        public static string System_IsDisabledUri
        {
            get => AppSettings.GetValueOrDefault(nameof(System_IsDisabledUri), "");
            set => AppSettings.AddOrUpdateValue(nameof(System_IsDisabledUri), value);
        }
        public static string System_IsDisabledUriText
        {
            get => AppSettings.GetValueOrDefault(nameof(System_IsDisabledUriText), "");
            set => AppSettings.AddOrUpdateValue(nameof(System_IsDisabledUriText), value);
        }
        public static bool System_IsSchoolValid
        {
            get => AppSettings.GetValueOrDefault(nameof(System_IsSchoolValid), false);
            set => AppSettings.AddOrUpdateValue(nameof(System_IsSchoolValid), value);
        }

        //Alerts
        public static string AlertReadOnlyText
        {
            // The literal is only a fallback. Once a value is saved under this key, the stored
            // text is returned, and editing this default no longer changes what that device shows.
            get => AppSettings.GetValueOrDefault(nameof(AlertReadOnlyText), "In ReadOnly Mode");
            set => AppSettings.AddOrUpdateValue(nameof(AlertReadOnlyText), value);
        }
        public static string AlertSummitUpdatesText
        {
            // The default text contains the literal token [CHARGES], which nothing in this class
            // replaces.
            get => AppSettings.GetValueOrDefault(nameof(AlertSummitUpdatesText), "Confirm you wish to submit all your pre-order updates?\n\nThe app will go in readonly mode until all your pre-order meals have been processed.\n\nThe total cost of your updates will be:\n\n[CHARGES]");
            set => AppSettings.AddOrUpdateValue(nameof(AlertSummitUpdatesText), value);
        }
        public static string AlertSummitUpdatesInfoText
        {
            get => AppSettings.GetValueOrDefault(nameof(AlertSummitUpdatesInfoText), "The RELEASED app would now go into readonly mode until the backend has processed the pre-order meals.");
            set => AppSettings.AddOrUpdateValue(nameof(AlertSummitUpdatesInfoText), value);
        }
        public static string AlertResetUpdatesText
        {
            get => AppSettings.GetValueOrDefault(nameof(AlertResetUpdatesText), "Confirm you wish to reset all your pre-order changes?");
            set => AppSettings.AddOrUpdateValue(nameof(AlertResetUpdatesText), value);
        }


    }
}
