namespace DrateTix.Core.Translations {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Texts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Texts() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DrateTix.Core.Translations.Texts", typeof(Texts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccountDeletion {
            get {
                return ResourceManager.GetString("AccountDeletion", resourceCulture);
            }
        }
        
        public static string Activate {
            get {
                return ResourceManager.GetString("Activate", resourceCulture);
            }
        }
        
        public static string ActiveDeactiveNotificationInSetting {
            get {
                return ResourceManager.GetString("ActiveDeactiveNotificationInSetting", resourceCulture);
            }
        }
        
        public static string ActiveDeactiveNotificationInSettingIOS9 {
            get {
                return ResourceManager.GetString("ActiveDeactiveNotificationInSettingIOS9", resourceCulture);
            }
        }
        
        public static string AddedToFavorites {
            get {
                return ResourceManager.GetString("AddedToFavorites", resourceCulture);
            }
        }
        
        public static string AddFiles {
            get {
                return ResourceManager.GetString("AddFiles", resourceCulture);
            }
        }
        
        public static string AddPhoto {
            get {
                return ResourceManager.GetString("AddPhoto", resourceCulture);
            }
        }
        
        public static string AddToBookmarks {
            get {
                return ResourceManager.GetString("AddToBookmarks", resourceCulture);
            }
        }
        
        public static string AddToHomepage {
            get {
                return ResourceManager.GetString("AddToHomepage", resourceCulture);
            }
        }
        
        public static string Ago {
            get {
                return ResourceManager.GetString("Ago", resourceCulture);
            }
        }
        
        public static string AlertPostListHeaderText {
            get {
                return ResourceManager.GetString("AlertPostListHeaderText", resourceCulture);
            }
        }
        
        public static string Alerts {
            get {
                return ResourceManager.GetString("Alerts", resourceCulture);
            }
        }
        
        public static string AllDates {
            get {
                return ResourceManager.GetString("AllDates", resourceCulture);
            }
        }
        
        public static string AllNews {
            get {
                return ResourceManager.GetString("AllNews", resourceCulture);
            }
        }
        
        public static string ApplicationLanguage {
            get {
                return ResourceManager.GetString("ApplicationLanguage", resourceCulture);
            }
        }
        
        public static string ApplicationRestartForApplyingLanguageHint {
            get {
                return ResourceManager.GetString("ApplicationRestartForApplyingLanguageHint", resourceCulture);
            }
        }
        
        public static string ApplicationSettings {
            get {
                return ResourceManager.GetString("ApplicationSettings", resourceCulture);
            }
        }
        
        public static string AppVersion {
            get {
                return ResourceManager.GetString("AppVersion", resourceCulture);
            }
        }
        
        public static string Attachment {
            get {
                return ResourceManager.GetString("Attachment", resourceCulture);
            }
        }
        
        public static string Attachments {
            get {
                return ResourceManager.GetString("Attachments", resourceCulture);
            }
        }
        
        public static string AuthenticationWithCompanyAccount {
            get {
                return ResourceManager.GetString("AuthenticationWithCompanyAccount", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string Bookmarks {
            get {
                return ResourceManager.GetString("Bookmarks", resourceCulture);
            }
        }
        
        public static string Cache {
            get {
                return ResourceManager.GetString("Cache", resourceCulture);
            }
        }
        
        public static string CacheDescription {
            get {
                return ResourceManager.GetString("CacheDescription", resourceCulture);
            }
        }
        
        public static string Camera {
            get {
                return ResourceManager.GetString("Camera", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Categories {
            get {
                return ResourceManager.GetString("Categories", resourceCulture);
            }
        }
        
        public static string Change {
            get {
                return ResourceManager.GetString("Change", resourceCulture);
            }
        }
        
        public static string ChangeApplicationLanguageMessageEN {
            get {
                return ResourceManager.GetString("ChangeApplicationLanguageMessageEN", resourceCulture);
            }
        }
        
        public static string ChangeApplicationLanguageMessageFR {
            get {
                return ResourceManager.GetString("ChangeApplicationLanguageMessageFR", resourceCulture);
            }
        }
        
        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        public static string ChooseFiles {
            get {
                return ResourceManager.GetString("ChooseFiles", resourceCulture);
            }
        }
        
        public static string Civility {
            get {
                return ResourceManager.GetString("Civility", resourceCulture);
            }
        }
        
        public static string ClearAll {
            get {
                return ResourceManager.GetString("ClearAll", resourceCulture);
            }
        }
        
        public static string ClearSearchHistory {
            get {
                return ResourceManager.GetString("ClearSearchHistory", resourceCulture);
            }
        }
        
        public static string ClearSearchHistoryMessage {
            get {
                return ResourceManager.GetString("ClearSearchHistoryMessage", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string CloseApplication {
            get {
                return ResourceManager.GetString("CloseApplication", resourceCulture);
            }
        }
        
        public static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        
        public static string Confirmation {
            get {
                return ResourceManager.GetString("Confirmation", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteAlert {
            get {
                return ResourceManager.GetString("ConfirmDeleteAlert", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteNotification {
            get {
                return ResourceManager.GetString("ConfirmDeleteNotification", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteSubscription {
            get {
                return ResourceManager.GetString("ConfirmDeleteSubscription", resourceCulture);
            }
        }
        
        public static string ConfirmDeletSearch {
            get {
                return ResourceManager.GetString("ConfirmDeletSearch", resourceCulture);
            }
        }
        
        public static string ConfirmHideTheme {
            get {
                return ResourceManager.GetString("ConfirmHideTheme", resourceCulture);
            }
        }
        
        public static string ConfirmNewPassword {
            get {
                return ResourceManager.GetString("ConfirmNewPassword", resourceCulture);
            }
        }
        
        public static string ConfirmPassword {
            get {
                return ResourceManager.GetString("ConfirmPassword", resourceCulture);
            }
        }
        
        public static string ConfirmPasswordTxt {
            get {
                return ResourceManager.GetString("ConfirmPasswordTxt", resourceCulture);
            }
        }
        
        public static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        public static string ConnectionFailed {
            get {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }
        
        public static string CreateAccount {
            get {
                return ResourceManager.GetString("CreateAccount", resourceCulture);
            }
        }
        
        public static string CreateANewPost {
            get {
                return ResourceManager.GetString("CreateANewPost", resourceCulture);
            }
        }
        
        public static string CustomizePostFeed {
            get {
                return ResourceManager.GetString("CustomizePostFeed", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string DateTimeString {
            get {
                return ResourceManager.GetString("DateTimeString", resourceCulture);
            }
        }
        
        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string Deactivate {
            get {
                return ResourceManager.GetString("Deactivate", resourceCulture);
            }
        }
        
        public static string DefaultPlatform {
            get {
                return ResourceManager.GetString("DefaultPlatform", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteAlert {
            get {
                return ResourceManager.GetString("DeleteAlert", resourceCulture);
            }
        }
        
        public static string DeleteMyAccount {
            get {
                return ResourceManager.GetString("DeleteMyAccount", resourceCulture);
            }
        }
        
        public static string DeleteMyAccountConfirmationMessage {
            get {
                return ResourceManager.GetString("DeleteMyAccountConfirmationMessage", resourceCulture);
            }
        }
        
        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        public static string Discover {
            get {
                return ResourceManager.GetString("Discover", resourceCulture);
            }
        }
        
        public static string DisplayMode {
            get {
                return ResourceManager.GetString("DisplayMode", resourceCulture);
            }
        }
        
        public static string DisplayPreferences {
            get {
                return ResourceManager.GetString("DisplayPreferences", resourceCulture);
            }
        }
        
        public static string Document {
            get {
                return ResourceManager.GetString("Document", resourceCulture);
            }
        }
        
        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        public static string DoYouReallyWantToDisconnect {
            get {
                return ResourceManager.GetString("DoYouReallyWantToDisconnect", resourceCulture);
            }
        }
        
        public static string DoYouReallyWantToExitWithoutSavingPost {
            get {
                return ResourceManager.GetString("DoYouReallyWantToExitWithoutSavingPost", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string EditPassword {
            get {
                return ResourceManager.GetString("EditPassword", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string EmailAlreadyExist {
            get {
                return ResourceManager.GetString("EmailAlreadyExist", resourceCulture);
            }
        }
        
        public static string EmailHeadText {
            get {
                return ResourceManager.GetString("EmailHeadText", resourceCulture);
            }
        }
        
        public static string EmailIsNotValidate {
            get {
                return ResourceManager.GetString("EmailIsNotValidate", resourceCulture);
            }
        }
        
        public static string EmailOrLogin {
            get {
                return ResourceManager.GetString("EmailOrLogin", resourceCulture);
            }
        }
        
        public static string EmailRequired {
            get {
                return ResourceManager.GetString("EmailRequired", resourceCulture);
            }
        }
        
        public static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorDescription {
            get {
                return ResourceManager.GetString("ErrorDescription", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExitMessage {
            get {
                return ResourceManager.GetString("ExitMessage", resourceCulture);
            }
        }
        
        public static string ExternalAuthentication {
            get {
                return ResourceManager.GetString("ExternalAuthentication", resourceCulture);
            }
        }
        
        public static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }
        
        public static string FillOutAllFields {
            get {
                return ResourceManager.GetString("FillOutAllFields", resourceCulture);
            }
        }
        
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        public static string FirstNameRequired {
            get {
                return ResourceManager.GetString("FirstNameRequired", resourceCulture);
            }
        }
        
        public static string For {
            get {
                return ResourceManager.GetString("For", resourceCulture);
            }
        }
        
        public static string French {
            get {
                return ResourceManager.GetString("French", resourceCulture);
            }
        }
        
        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
        
        public static string FromThe {
            get {
                return ResourceManager.GetString("FromThe", resourceCulture);
            }
        }
        
        public static string GeneralError {
            get {
                return ResourceManager.GetString("GeneralError", resourceCulture);
            }
        }
        
        public static string GrabIt {
            get {
                return ResourceManager.GetString("GrabIt", resourceCulture);
            }
        }
        
        public static string GrabItDescription {
            get {
                return ResourceManager.GetString("GrabItDescription", resourceCulture);
            }
        }
        
        public static string GrabItMessage {
            get {
                return ResourceManager.GetString("GrabItMessage", resourceCulture);
            }
        }
        
        public static string HeaderImage {
            get {
                return ResourceManager.GetString("HeaderImage", resourceCulture);
            }
        }
        
        public static string HeaderImageURL {
            get {
                return ResourceManager.GetString("HeaderImageURL", resourceCulture);
            }
        }
        
        public static string HeaderText {
            get {
                return ResourceManager.GetString("HeaderText", resourceCulture);
            }
        }
        
        public static string HideTheme {
            get {
                return ResourceManager.GetString("HideTheme", resourceCulture);
            }
        }
        
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        public static string HomePageThemes {
            get {
                return ResourceManager.GetString("HomePageThemes", resourceCulture);
            }
        }
        
        public static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        public static string HourOrHours {
            get {
                return ResourceManager.GetString("HourOrHours", resourceCulture);
            }
        }
        
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        public static string IncorrectSession {
            get {
                return ResourceManager.GetString("IncorrectSession", resourceCulture);
            }
        }
        
        public static string IncorrectURL {
            get {
                return ResourceManager.GetString("IncorrectURL", resourceCulture);
            }
        }
        
        public static string IncorrectURLMessage {
            get {
                return ResourceManager.GetString("IncorrectURLMessage", resourceCulture);
            }
        }
        
        public static string JustNow {
            get {
                return ResourceManager.GetString("JustNow", resourceCulture);
            }
        }
        
        public static string ElviRenSas {
            get {
                return ResourceManager.GetString("ElviRenSas", resourceCulture);
            }
        }
        
        public static string KBPlatformConnectionConfiguration {
            get {
                return ResourceManager.GetString("KBPlatformConnectionConfiguration", resourceCulture);
            }
        }
        
        public static string LanguageChange {
            get {
                return ResourceManager.GetString("LanguageChange", resourceCulture);
            }
        }
        
        public static string Languages {
            get {
                return ResourceManager.GetString("Languages", resourceCulture);
            }
        }
        
        public static string LastMonth {
            get {
                return ResourceManager.GetString("LastMonth", resourceCulture);
            }
        }
        
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        public static string LastNameRequired {
            get {
                return ResourceManager.GetString("LastNameRequired", resourceCulture);
            }
        }
        
        public static string LastSearches {
            get {
                return ResourceManager.GetString("LastSearches", resourceCulture);
            }
        }
        
        public static string LastSixMonths {
            get {
                return ResourceManager.GetString("LastSixMonths", resourceCulture);
            }
        }
        
        public static string LastThreeMonths {
            get {
                return ResourceManager.GetString("LastThreeMonths", resourceCulture);
            }
        }
        
        public static string LastTwoWeeks {
            get {
                return ResourceManager.GetString("LastTwoWeeks", resourceCulture);
            }
        }
        
        public static string LastWeek {
            get {
                return ResourceManager.GetString("LastWeek", resourceCulture);
            }
        }
        
        public static string LastYear {
            get {
                return ResourceManager.GetString("LastYear", resourceCulture);
            }
        }
        
        public static string LoadingData {
            get {
                return ResourceManager.GetString("LoadingData", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string LoginAlreadyExist {
            get {
                return ResourceManager.GetString("LoginAlreadyExist", resourceCulture);
            }
        }
        
        public static string Magazine {
            get {
                return ResourceManager.GetString("Magazine", resourceCulture);
            }
        }
        
        public static string MakeAVideo {
            get {
                return ResourceManager.GetString("MakeAVideo", resourceCulture);
            }
        }
        
        public static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }
        
        public static string ManageMySubscriptions {
            get {
                return ResourceManager.GetString("ManageMySubscriptions", resourceCulture);
            }
        }
        
        public static string Menu {
            get {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }
        
        public static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        public static string MinuteOrMinutes {
            get {
                return ResourceManager.GetString("MinuteOrMinutes", resourceCulture);
            }
        }
        
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        public static string MyInformations {
            get {
                return ResourceManager.GetString("MyInformations", resourceCulture);
            }
        }
        
        public static string MyPlatforms {
            get {
                return ResourceManager.GetString("MyPlatforms", resourceCulture);
            }
        }
        
        public static string MyProfile {
            get {
                return ResourceManager.GetString("MyProfile", resourceCulture);
            }
        }
        
        public static string MySubscriptions {
            get {
                return ResourceManager.GetString("MySubscriptions", resourceCulture);
            }
        }
        
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string NewPasswordError {
            get {
                return ResourceManager.GetString("NewPasswordError", resourceCulture);
            }
        }
        
        public static string NewPasswordTxt {
            get {
                return ResourceManager.GetString("NewPasswordTxt", resourceCulture);
            }
        }
        
        public static string NewPost {
            get {
                return ResourceManager.GetString("NewPost", resourceCulture);
            }
        }
        
        public static string NewPostCreationTutoMessageGrab {
            get {
                return ResourceManager.GetString("NewPostCreationTutoMessageGrab", resourceCulture);
            }
        }
        
        public static string NewPostCreationTutoMessageLink {
            get {
                return ResourceManager.GetString("NewPostCreationTutoMessageLink", resourceCulture);
            }
        }
        
        public static string NewPostCreationTutoMessagePost {
            get {
                return ResourceManager.GetString("NewPostCreationTutoMessagePost", resourceCulture);
            }
        }
        
        public static string NewPostCreationTutoMessageWrotePost {
            get {
                return ResourceManager.GetString("NewPostCreationTutoMessageWrotePost", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NoAccessToGrabMessage {
            get {
                return ResourceManager.GetString("NoAccessToGrabMessage", resourceCulture);
            }
        }
        
        public static string NoAlertPostListFound {
            get {
                return ResourceManager.GetString("NoAlertPostListFound", resourceCulture);
            }
        }
        
        public static string NoAlertPostListFoundDescription {
            get {
                return ResourceManager.GetString("NoAlertPostListFoundDescription", resourceCulture);
            }
        }
        
        public static string NoBookmarkFound {
            get {
                return ResourceManager.GetString("NoBookmarkFound", resourceCulture);
            }
        }
        
        public static string NoBookmarkFoundDescription {
            get {
                return ResourceManager.GetString("NoBookmarkFoundDescription", resourceCulture);
            }
        }
        
        public static string NoCategoryFound {
            get {
                return ResourceManager.GetString("NoCategoryFound", resourceCulture);
            }
        }
        
        public static string NoCategoryFoundDescription {
            get {
                return ResourceManager.GetString("NoCategoryFoundDescription", resourceCulture);
            }
        }
        
        public static string NoConnection {
            get {
                return ResourceManager.GetString("NoConnection", resourceCulture);
            }
        }
        
        public static string NoDataFound {
            get {
                return ResourceManager.GetString("NoDataFound", resourceCulture);
            }
        }
        
        public static string NoInternet {
            get {
                return ResourceManager.GetString("NoInternet", resourceCulture);
            }
        }
        
        public static string NoInternetDescription {
            get {
                return ResourceManager.GetString("NoInternetDescription", resourceCulture);
            }
        }
        
        public static string NoInternetForVerifyingEmail {
            get {
                return ResourceManager.GetString("NoInternetForVerifyingEmail", resourceCulture);
            }
        }
        
        public static string NoInternetForVerifyingPassword {
            get {
                return ResourceManager.GetString("NoInternetForVerifyingPassword", resourceCulture);
            }
        }
        
        public static string NoNotificationSupportByTheDevice {
            get {
                return ResourceManager.GetString("NoNotificationSupportByTheDevice", resourceCulture);
            }
        }
        
        public static string NoPlatformAccessMessage {
            get {
                return ResourceManager.GetString("NoPlatformAccessMessage", resourceCulture);
            }
        }
        
        public static string NoPlatformAccessShortMessage {
            get {
                return ResourceManager.GetString("NoPlatformAccessShortMessage", resourceCulture);
            }
        }
        
        public static string NoPostListFound {
            get {
                return ResourceManager.GetString("NoPostListFound", resourceCulture);
            }
        }
        
        public static string NoPostListFoundDescription {
            get {
                return ResourceManager.GetString("NoPostListFoundDescription", resourceCulture);
            }
        }
        
        public static string NoPostListFoundForThisCategoryDescription {
            get {
                return ResourceManager.GetString("NoPostListFoundForThisCategoryDescription", resourceCulture);
            }
        }
        
        public static string NoPostListFoundForThisSearchDescription {
            get {
                return ResourceManager.GetString("NoPostListFoundForThisSearchDescription", resourceCulture);
            }
        }
        
        public static string NoPostListFoundForThisTagDescription {
            get {
                return ResourceManager.GetString("NoPostListFoundForThisTagDescription", resourceCulture);
            }
        }
        
        public static string NoPostListFoundForThisThematicDescription {
            get {
                return ResourceManager.GetString("NoPostListFoundForThisThematicDescription", resourceCulture);
            }
        }
        
        public static string NoSearchFound {
            get {
                return ResourceManager.GetString("NoSearchFound", resourceCulture);
            }
        }
        
        public static string NoSearchFoundDescription {
            get {
                return ResourceManager.GetString("NoSearchFoundDescription", resourceCulture);
            }
        }
        
        public static string NoSubscriptionFound {
            get {
                return ResourceManager.GetString("NoSubscriptionFound", resourceCulture);
            }
        }
        
        public static string NoSubscriptionFoundDescription {
            get {
                return ResourceManager.GetString("NoSubscriptionFoundDescription", resourceCulture);
            }
        }
        
        public static string NoTagFound {
            get {
                return ResourceManager.GetString("NoTagFound", resourceCulture);
            }
        }
        
        public static string NoTagFoundDescription {
            get {
                return ResourceManager.GetString("NoTagFoundDescription", resourceCulture);
            }
        }
        
        public static string NoThemeFound {
            get {
                return ResourceManager.GetString("NoThemeFound", resourceCulture);
            }
        }
        
        public static string NoThemeFoundDescription {
            get {
                return ResourceManager.GetString("NoThemeFoundDescription", resourceCulture);
            }
        }
        
        public static string NotificationLabel {
            get {
                return ResourceManager.GetString("NotificationLabel", resourceCulture);
            }
        }
        
        public static string NotificationRemovalMessage {
            get {
                return ResourceManager.GetString("NotificationRemovalMessage", resourceCulture);
            }
        }
        
        public static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        public static string NotificationsAreBlocked {
            get {
                return ResourceManager.GetString("NotificationsAreBlocked", resourceCulture);
            }
        }
        
        public static string NotificationsTutoMessageCustomizing {
            get {
                return ResourceManager.GetString("NotificationsTutoMessageCustomizing", resourceCulture);
            }
        }
        
        public static string NotificationsTutoMessageDelete {
            get {
                return ResourceManager.GetString("NotificationsTutoMessageDelete", resourceCulture);
            }
        }
        
        public static string NotificationsTutoMessageSearches {
            get {
                return ResourceManager.GetString("NotificationsTutoMessageSearches", resourceCulture);
            }
        }
        
        public static string NotificationsTutoMessageTags {
            get {
                return ResourceManager.GetString("NotificationsTutoMessageTags", resourceCulture);
            }
        }
        
        public static string NotifyingInNetwork {
            get {
                return ResourceManager.GetString("NotifyingInNetwork", resourceCulture);
            }
        }
        
        public static string NotifyingInNetworkText {
            get {
                return ResourceManager.GetString("NotifyingInNetworkText", resourceCulture);
            }
        }
        
        public static string OfflineMode {
            get {
                return ResourceManager.GetString("OfflineMode", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string Old {
            get {
                return ResourceManager.GetString("Old", resourceCulture);
            }
        }
        
        public static string OldPassword {
            get {
                return ResourceManager.GetString("OldPassword", resourceCulture);
            }
        }
        
        public static string OldPasswordError {
            get {
                return ResourceManager.GetString("OldPasswordError", resourceCulture);
            }
        }
        
        public static string OldPasswordTxt {
            get {
                return ResourceManager.GetString("OldPasswordTxt", resourceCulture);
            }
        }
        
        public static string OnTop {
            get {
                return ResourceManager.GetString("OnTop", resourceCulture);
            }
        }
        
        public static string OnYourThemes {
            get {
                return ResourceManager.GetString("OnYourThemes", resourceCulture);
            }
        }
        
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswordChangedSuccessfully {
            get {
                return ResourceManager.GetString("PasswordChangedSuccessfully", resourceCulture);
            }
        }
        
        public static string PasswordConfirmation {
            get {
                return ResourceManager.GetString("PasswordConfirmation", resourceCulture);
            }
        }
        
        public static string PasswordConfirmationRequired {
            get {
                return ResourceManager.GetString("PasswordConfirmationRequired", resourceCulture);
            }
        }
        
        public static string PasswordForgotten {
            get {
                return ResourceManager.GetString("PasswordForgotten", resourceCulture);
            }
        }
        
        public static string PasswordForgottenDescription {
            get {
                return ResourceManager.GetString("PasswordForgottenDescription", resourceCulture);
            }
        }
        
        public static string PasswordRequired {
            get {
                return ResourceManager.GetString("PasswordRequired", resourceCulture);
            }
        }
        
        public static string PasswordsDontMatch {
            get {
                return ResourceManager.GetString("PasswordsDontMatch", resourceCulture);
            }
        }
        
        public static string PersonalAccount {
            get {
                return ResourceManager.GetString("PersonalAccount", resourceCulture);
            }
        }
        
        public static string PhoneImageVideoLibrary {
            get {
                return ResourceManager.GetString("PhoneImageVideoLibrary", resourceCulture);
            }
        }
        
        public static string PhoneLibrary {
            get {
                return ResourceManager.GetString("PhoneLibrary", resourceCulture);
            }
        }
        
        public static string PlatformURL {
            get {
                return ResourceManager.GetString("PlatformURL", resourceCulture);
            }
        }
        
        public static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
        
        public static string Post {
            get {
                return ResourceManager.GetString("Post", resourceCulture);
            }
        }
        
        public static string PostGrabErrorMessage {
            get {
                return ResourceManager.GetString("PostGrabErrorMessage", resourceCulture);
            }
        }
        
        public static string Posts {
            get {
                return ResourceManager.GetString("Posts", resourceCulture);
            }
        }
        
        public static string PostSaveAsDraftSuccessfullyMessage {
            get {
                return ResourceManager.GetString("PostSaveAsDraftSuccessfullyMessage", resourceCulture);
            }
        }
        
        public static string PostSavePublishSuccessfullyMessage {
            get {
                return ResourceManager.GetString("PostSavePublishSuccessfullyMessage", resourceCulture);
            }
        }
        
        public static string PostSuggestedSuccessfullyToAdminsMessage {
            get {
                return ResourceManager.GetString("PostSuggestedSuccessfullyToAdminsMessage", resourceCulture);
            }
        }
        
        public static string PrivacyPolicy {
            get {
                return ResourceManager.GetString("PrivacyPolicy", resourceCulture);
            }
        }
        
        public static string Profile {
            get {
                return ResourceManager.GetString("Profile", resourceCulture);
            }
        }
        
        public static string Recommendations {
            get {
                return ResourceManager.GetString("Recommendations", resourceCulture);
            }
        }
        
        public static string Recover {
            get {
                return ResourceManager.GetString("Recover", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string Relevance {
            get {
                return ResourceManager.GetString("Relevance", resourceCulture);
            }
        }
        
        public static string RemovedFromFavorites {
            get {
                return ResourceManager.GetString("RemovedFromFavorites", resourceCulture);
            }
        }
        
        public static string RemoveFromBookmarks {
            get {
                return ResourceManager.GetString("RemoveFromBookmarks", resourceCulture);
            }
        }
        
        public static string RemoveFromHomepage {
            get {
                return ResourceManager.GetString("RemoveFromHomepage", resourceCulture);
            }
        }
        
        public static string ResetConfirmationMessage {
            get {
                return ResourceManager.GetString("ResetConfirmationMessage", resourceCulture);
            }
        }
        
        public static string ResetPasswordError {
            get {
                return ResourceManager.GetString("ResetPasswordError", resourceCulture);
            }
        }
        
        public static string ResetPasswordSuccess {
            get {
                return ResourceManager.GetString("ResetPasswordSuccess", resourceCulture);
            }
        }
        
        public static string ResetTextMessage {
            get {
                return ResourceManager.GetString("ResetTextMessage", resourceCulture);
            }
        }
        
        public static string ResetURL {
            get {
                return ResourceManager.GetString("ResetURL", resourceCulture);
            }
        }
        
        public static string Results {
            get {
                return ResourceManager.GetString("Results", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveAndPublish {
            get {
                return ResourceManager.GetString("SaveAndPublish", resourceCulture);
            }
        }
        
        public static string SaveAsDraft {
            get {
                return ResourceManager.GetString("SaveAsDraft", resourceCulture);
            }
        }
        
        public static string SavedElementNbr {
            get {
                return ResourceManager.GetString("SavedElementNbr", resourceCulture);
            }
        }
        
        public static string SavedElementNbrDescription {
            get {
                return ResourceManager.GetString("SavedElementNbrDescription", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string SearchCriteriums {
            get {
                return ResourceManager.GetString("SearchCriteriums", resourceCulture);
            }
        }
        
        public static string SearchOperatorsLegend {
            get {
                return ResourceManager.GetString("SearchOperatorsLegend", resourceCulture);
            }
        }
        
        public static string SearchSubscriptionDescription {
            get {
                return ResourceManager.GetString("SearchSubscriptionDescription", resourceCulture);
            }
        }
        
        public static string SeeAllPosts {
            get {
                return ResourceManager.GetString("SeeAllPosts", resourceCulture);
            }
        }
        
        public static string SelectPicture {
            get {
                return ResourceManager.GetString("SelectPicture", resourceCulture);
            }
        }
        
        public static string SelectPictures {
            get {
                return ResourceManager.GetString("SelectPictures", resourceCulture);
            }
        }
        
        public static string Setting {
            get {
                return ResourceManager.GetString("Setting", resourceCulture);
            }
        }
        
        public static string Share {
            get {
                return ResourceManager.GetString("Share", resourceCulture);
            }
        }
        
        public static string ShareByEmail {
            get {
                return ResourceManager.GetString("ShareByEmail", resourceCulture);
            }
        }
        
        public static string Sort {
            get {
                return ResourceManager.GetString("Sort", resourceCulture);
            }
        }
        
        public static string SortedBy {
            get {
                return ResourceManager.GetString("SortedBy", resourceCulture);
            }
        }
        
        public static string Source {
            get {
                return ResourceManager.GetString("Source", resourceCulture);
            }
        }
        
        public static string SSOConnectionText {
            get {
                return ResourceManager.GetString("SSOConnectionText", resourceCulture);
            }
        }
        
        public static string StayOnCurrentGlobalTopic {
            get {
                return ResourceManager.GetString("StayOnCurrentGlobalTopic", resourceCulture);
            }
        }
        
        public static string Subscribe {
            get {
                return ResourceManager.GetString("Subscribe", resourceCulture);
            }
        }
        
        public static string Subscribed {
            get {
                return ResourceManager.GetString("Subscribed", resourceCulture);
            }
        }
        
        public static string Subscriber {
            get {
                return ResourceManager.GetString("Subscriber", resourceCulture);
            }
        }
        
        public static string SubscribeTo {
            get {
                return ResourceManager.GetString("SubscribeTo", resourceCulture);
            }
        }
        
        public static string Subscription {
            get {
                return ResourceManager.GetString("Subscription", resourceCulture);
            }
        }
        
        public static string SubscriptionsHeaderText {
            get {
                return ResourceManager.GetString("SubscriptionsHeaderText", resourceCulture);
            }
        }
        
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        
        public static string SuccessfullyAddCategoryToHome {
            get {
                return ResourceManager.GetString("SuccessfullyAddCategoryToHome", resourceCulture);
            }
        }
        
        public static string SuccessfullyAddTagToHome {
            get {
                return ResourceManager.GetString("SuccessfullyAddTagToHome", resourceCulture);
            }
        }
        
        public static string SuccessfullyRemoveCategoryToHome {
            get {
                return ResourceManager.GetString("SuccessfullyRemoveCategoryToHome", resourceCulture);
            }
        }
        
        public static string SuccessfullyRemoveTagToHome {
            get {
                return ResourceManager.GetString("SuccessfullyRemoveTagToHome", resourceCulture);
            }
        }
        
        public static string SuccessfullySubscribeCategory {
            get {
                return ResourceManager.GetString("SuccessfullySubscribeCategory", resourceCulture);
            }
        }
        
        public static string SuccessfullySubscribeTag {
            get {
                return ResourceManager.GetString("SuccessfullySubscribeTag", resourceCulture);
            }
        }
        
        public static string SuccessfullyUnsubscribeCategory {
            get {
                return ResourceManager.GetString("SuccessfullyUnsubscribeCategory", resourceCulture);
            }
        }
        
        public static string SuccessfullyUnsubscribeTag {
            get {
                return ResourceManager.GetString("SuccessfullyUnsubscribeTag", resourceCulture);
            }
        }
        
        public static string SuggestAPost {
            get {
                return ResourceManager.GetString("SuggestAPost", resourceCulture);
            }
        }
        
        public static string SuggestToWatchers {
            get {
                return ResourceManager.GetString("SuggestToWatchers", resourceCulture);
            }
        }
        
        public static string SwitchToX {
            get {
                return ResourceManager.GetString("SwitchToX", resourceCulture);
            }
        }
        
        public static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }
        
        public static string TakeAPicture {
            get {
                return ResourceManager.GetString("TakeAPicture", resourceCulture);
            }
        }
        
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        public static string TextOnly {
            get {
                return ResourceManager.GetString("TextOnly", resourceCulture);
            }
        }
        
        public static string Thematics {
            get {
                return ResourceManager.GetString("Thematics", resourceCulture);
            }
        }
        
        public static string ThematicsConfigurationTutoMessage {
            get {
                return ResourceManager.GetString("ThematicsConfigurationTutoMessage", resourceCulture);
            }
        }
        
        public static string ThematicsDeletionTutoMessage {
            get {
                return ResourceManager.GetString("ThematicsDeletionTutoMessage", resourceCulture);
            }
        }
        
        public static string ThematicsHowToAddTutoMessage {
            get {
                return ResourceManager.GetString("ThematicsHowToAddTutoMessage", resourceCulture);
            }
        }
        
        public static string ThePostXIsNotAvailableOnTheCurrentPlatformMessage {
            get {
                return ResourceManager.GetString("ThePostXIsNotAvailableOnTheCurrentPlatformMessage", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        public static string TitleIsMandatory {
            get {
                return ResourceManager.GetString("TitleIsMandatory", resourceCulture);
            }
        }
        
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        public static string ToSearch {
            get {
                return ResourceManager.GetString("ToSearch", resourceCulture);
            }
        }
        
        public static string Trends {
            get {
                return ResourceManager.GetString("Trends", resourceCulture);
            }
        }
        
        public static string TryAgain {
            get {
                return ResourceManager.GetString("TryAgain", resourceCulture);
            }
        }
        
        public static string Tutorials {
            get {
                return ResourceManager.GetString("Tutorials", resourceCulture);
            }
        }
        
        public static string UnsavedChanges {
            get {
                return ResourceManager.GetString("UnsavedChanges", resourceCulture);
            }
        }
        
        public static string UnsavedChangesMessage {
            get {
                return ResourceManager.GetString("UnsavedChangesMessage", resourceCulture);
            }
        }
        
        public static string Unsubscribe {
            get {
                return ResourceManager.GetString("Unsubscribe", resourceCulture);
            }
        }
        
        public static string UntilThe {
            get {
                return ResourceManager.GetString("UntilThe", resourceCulture);
            }
        }
        
        public static string UpdateSSOPassword {
            get {
                return ResourceManager.GetString("UpdateSSOPassword", resourceCulture);
            }
        }
        
        public static string Url {
            get {
                return ResourceManager.GetString("Url", resourceCulture);
            }
        }
        
        public static string URLCopiedToClipboard {
            get {
                return ResourceManager.GetString("URLCopiedToClipboard", resourceCulture);
            }
        }
        
        public static string URLDescription {
            get {
                return ResourceManager.GetString("URLDescription", resourceCulture);
            }
        }
        
        public static string Validate {
            get {
                return ResourceManager.GetString("Validate", resourceCulture);
            }
        }
        
        public static string WhatsNewsTutoMessage {
            get {
                return ResourceManager.GetString("WhatsNewsTutoMessage", resourceCulture);
            }
        }
        
        public static string WidgetError {
            get {
                return ResourceManager.GetString("WidgetError", resourceCulture);
            }
        }
        
        public static string WordOrExpression {
            get {
                return ResourceManager.GetString("WordOrExpression", resourceCulture);
            }
        }
        
        public static string XIsNotAvailableOnTheCurrentPlatformMessage {
            get {
                return ResourceManager.GetString("XIsNotAvailableOnTheCurrentPlatformMessage", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
    }
}
