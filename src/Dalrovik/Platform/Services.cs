/*
 * Declares the platform's service contracts and their result codes, grouped by namespace: ads,
 * analytics, device information, coroutines, Facebook, Game Center, Google games, in-app
 * purchases, event tracking, notifications and the friend cache. Asynchronous calls return a
 * ServiceResponse typed by the area's response-code enum, sometimes with a value type, which a
 * caller waits on and then reads. One-way calls return void, and synchronous lookups return bool
 * with an out parameter. Callers fetch an implementation from ServiceRegistry by interface, as
 * Program does for IGameCenterService.
 */
namespace Dalrovik.Platform.Ads {
    /// <summary>
    /// Invalid (-1) marks an unset result; 0 is success and positive values are specific failures.
    /// </summary>
    public enum AdsResponseCode {
        /// <summary>
        /// The ServiceResponse constructor converts -1 into the code type, so keeping a -1 member
        /// makes a new response's Code a named value and not a bare number.
        /// </summary>
        Invalid = -1,
        Success = 0,
        ServiceNotIntialized = 1,
        TagNotActive = 2,
        InterstialRequestInFlight = 3,
        AdNotFoundInAdList = 4,
        InvalidAdTagForShowInterstitial = 5,
        InternalAdFailure = 6,
        Timeout = 7,
        ShowConditionsNotMeet = 8,
    }

    /// <summary>
    /// ShowInterstitial is the only ads call that reports back through a response; banner calls
    /// take a tag and return nothing, so their failures are not visible to the caller.
    /// </summary>
    public interface IAdsService {
        /// <summary>
        /// The timeout is a float; its unit is not fixed by this signature.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<AdsResponseCode> ShowInterstitial(string adTag, float timeout);
        void ShowBanners(string tag);
        void RefreshBanners(string tag);
        void HideBanners(string tag);
        void HideAllBanners();
        void DisableAds();
    }
}
namespace Dalrovik.Platform.Analytics {
    /// <summary>
    /// Every call returns void, so the caller never learns whether a send arrived; the ForProvider
    /// overloads name one provider by id, the others name none.
    /// </summary>
    public interface IAnalyticsService {
        void StartSession();
        void StopSession();
        void SendEvent(string name);
        void SendEvent(AnalyticsEvent analyticsEvent);
        void SendEventForProvider(string providerId, AnalyticsEvent analyticsEvent);
        void SendError(string name, string message);
        void SendError(AnalyticsError error);
        void SendErrorForProvider(string providerId, AnalyticsError error);
    }
}
namespace Dalrovik.Platform.Core {
    public interface IInformationService {
        /// <summary>
        /// Each overload returns whether the key was found and converted; rval is set either way as
        /// an out parameter.
        /// </summary>
        bool Query(string key, out int rval);
        /// <summary>
        /// The out parameter's type picks the overload, so one key can be read as int, string,
        /// bool, float or double, each with its own success result.
        /// </summary>
        bool Query(string key, out string rval);
        bool Query(string key, out bool rval);
        bool Query(string key, out float rval);
        bool Query(string key, out double rval);
    }

    public static class Target {
        /// <summary>
        /// Target name constant for this library.
        /// </summary>
        public const string Library = "game";
    }
}
namespace Dalrovik.Platform.Coroutines {
    /// <summary>
    /// Lets a routine expose its result as a Core.Optional of T alongside IRoutine.
    /// </summary>
    public interface IReturn<T> {
        Dalrovik.Platform.Core.Optional<T> Return { get; }
    }

    /// <summary>
    /// A stepped coroutine. State ends as Completed or Killed, and Exception holds a failure raised
    /// while stepping.
    /// </summary>
    public interface IRoutine {
        object Owner { get; set; }
        System.Exception Exception { get; }
        RoutineState State { get; }
        bool Done { get; }
        void Kill();
        void Step();
    }

    /// <summary>
    /// Running is 0, the default of an enum field, so a state that was never assigned reads
    /// Running.
    /// </summary>
    public enum RoutineState {
        Running,
        Completed,
        Killed
    };
}
namespace Dalrovik.Platform.Facebook {
    /// <summary>
    /// None is 0, so an unset filter means None.
    /// </summary>
    public enum AppRequestFilter {
        None = 0,
        RecognizedUsers,
        NonRecognizedUsers
    }

    /// <summary>
    /// Same layout as the other response codes: -1 unset, 0 success, positive for errors.
    /// </summary>
    public enum FacebookResponseCode {
        Invalid = -1,
        Success = 0,
        ServiceNotInitialized = 1,
        InternalError = 2,
        Failed = 3,
        AuthenticationError = 4,
        PermissionError = 5,
        Cancelled = 6,
    }

    /// <summary>
    /// IsLoggedIn, GetMe, GetAccessToken and Logout answer at once; every other call returns a
    /// response to wait on.
    /// </summary>
    public interface IFacebookService {
        bool IsLoggedIn();
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> Login(bool allowUI);
        void Logout();
        Person GetMe();
        /// <summary>
        /// Returns false when no token is available; the out string must be ignored then.
        /// </summary>
        bool GetAccessToken(out string accessToken);
        /// <summary>
        /// The first overload is addressed to a given facebookId; the second takes the story with
        /// two flags and no target id.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> PublishToFeed(string facebookId, StoryParameters storyParameters);
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> PublishToFeed(StoryParameters storyParameters, bool allowUI, bool allowPermissionRequest);
        /// <summary>
        /// Three overloads send the same message and data strings: to users picked by filter, to
        /// one id, or to an array of ids.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> SendAppRequest(AppRequestFilter filter, string message, string data);
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> SendAppRequest(string facebookId, string message, string data);
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> SendAppRequest(string[] facebookIds, string message, string data);
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> ExecuteOpenGraphAction(string path, System.Collections.Generic.Dictionary<string, string> parameters, string method, string permission);
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> PostScore(long score);
        /// <summary>
        /// The score arrives in the response's Value as a long and is meaningful only once the code
        /// is Success.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode, long> GetScore();
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> DeleteScore();
        /// <summary>
        /// Friends and picker results come back as a List of Person in Value.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode, System.Collections.Generic.List<Person>> GetFriends();
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode, System.Collections.Generic.List<Person>> ShowFriendPicker(string title, bool allowMultipleSelection);
        Dalrovik.Platform.Core.ServiceResponse<FacebookResponseCode> Share(string linkURL);
    }
}
namespace Dalrovik.Platform.GameCenter {
    /// <summary>
    /// Me is 0, so an unset issuer reads Me; the example host's challenge command maps "me" to Me
    /// and every other word to Them.
    /// </summary>
    public enum ChallengeIssuer {
        Me,
        Them
    }

    /// <summary>
    /// Pending is 0, so a new ScoreChallenge whose State was never set reads Pending, not Invalid.
    /// </summary>
    public enum ChallengeState {
        Invalid = -1,
        Pending,
        Completed,
        Declined
    }

    /// <summary>
    /// Global is 0, so an unset player scope reads Global.
    /// </summary>
    public enum GameCenterLeaderboardPlayerScope {
        Global,
        Friends
    }

    /// <summary>
    /// Explicit values, matched by GoogleGameLeaderboardScoreTimeScope.
    /// </summary>
    public enum GameCenterLeaderboardScoreTimeScope {
        Today = 0,
        Week = 1,
        AllTime = 2,
    }

    /// <summary>
    /// Values 1 to 12 line up with GoogleGameResponseCode. 13 exists only here.
    /// </summary>
    public enum GameCenterResponseCode {
        Invalid = -1,
        Success = 0,
        ServiceNotIntialized = 1,
        InternalError = 2,
        SDKFailure = 3,
        NotLoggedIn = 4,
        LoggedIn = 5,
        RequestInFlight = 6,
        FeatureDisabled = 7,
        InvalidLeaderboardKey = 8,
        InvalidAchievementKey = 9,
        InvalidParameter = 10,
        FeatureUnavailable = 11,
        InvalidRequest = 12,
        Base64EncodeError = 13,
    }

    /// <summary>
    /// Score and achievement calls are addressed by string keys; PostScore and the ReportAll calls
    /// return nothing, while UI and login calls return responses.
    /// </summary>
    public interface IGameCenterService {
        bool IsLoggedIn();
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode> Login();
        Person GetMe();
        void PostScore(long score, string leaderboardKey);
        /// <summary>
        /// scoreRange bounds which ranks are fetched.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode, System.Collections.Generic.List<Dalrovik.Platform.Social.FriendScore>> GetLeaderboardScores(GameCenterLeaderboardScoreTimeScope timeScope, GameCenterLeaderboardPlayerScope playerScope, Dalrovik.Platform.Core.Tuple<uint, uint> scoreRange, string leaderboardKey);
        /// <summary>
        /// The player's own score comes back as a long in Value, scoped by time.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode, long> GetMyScore(GameCenterLeaderboardScoreTimeScope timeScope, string leaderboardKey);
        void ReportAllLeaderboards();
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode> DisplayLeaderboardUI(string leaderboardKey);
        /// <summary>
        /// percentComplete is a double; GetCompletion reads the same figure back through an out
        /// parameter.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode> ReportCompletion(double percentComplete, string achievementKey);
        /// <summary>
        /// Returns false when progress for the key is unknown.
        /// </summary>
        bool GetCompletion(out double percentComplete, string achievementKey);
        void ReportAllAchievements();
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode> DisplayAchievementsUI();
        void ResetAllAchievementProgress();
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode, System.Collections.Generic.List<Person>> GetFriends();
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode> DisplayChallengesUI();
        /// <summary>
        /// Both kinds of challenge come back in one Tuple: achievement challenges first, score
        /// challenges second.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<GameCenterResponseCode, Dalrovik.Platform.Core.Tuple<System.Collections.Generic.List<AchievementChallenge>, System.Collections.Generic.List<ScoreChallenge>>> GetChallenges();
    }
}
namespace Dalrovik.Platform.GoogleGame {
    /// <summary>
    /// Its values match GameCenterLeaderboardPlayerScope, where Global is 0 and Friends 1, so a
    /// cast between the two keeps the meaning.
    /// </summary>
    public enum GoogleGameLeaderboardPlayerScope {
        Global = 0,
        Friends = 1,
    }

    public enum GoogleGameLeaderboardScoreTimeScope {
        Today = 0,
        Week = 1,
        AllTime = 2,
    }

    /// <summary>
    /// From -1 to 12 the values match GameCenterResponseCode, with Failure where Game Center has
    /// SDKFailure at 3, so a cast carries the meaning except for Base64EncodeError.
    /// </summary>
    public enum GoogleGameResponseCode {
        Invalid = -1,
        Success = 0,
        ServiceNotIntialized = 1,
        InternalError = 2,
        Failure = 3,
        NotLoggedIn = 4,
        LoggedIn = 5,
        RequestInFlight = 6,
        FeatureDisabled = 7,
        InvalidLeaderboardKey = 8,
        InvalidAchievementKey = 9,
        InvalidParameter = 10,
        FeatureUnavailable = 11,
        InvalidRequest = 12,
    }

    public interface IGoogleGameService {
        bool IsLoggedIn();
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> Login();
        void Logout();
        Person GetMe();
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> PostScore(long score, string leaderboardKey);
        /// <summary>
        /// Takes a maxResults count where Game Center takes a rank range, and PostScore here
        /// returns a response where Game Center's returns void.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode, System.Collections.Generic.List<Dalrovik.Platform.Social.FriendScore>> GetLeaderboardScores(GoogleGameLeaderboardScoreTimeScope timeScope, GoogleGameLeaderboardPlayerScope playerScope, uint maxResults, string leaderboardKey);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode, long> GetMyScore(GoogleGameLeaderboardScoreTimeScope timeScope, string leaderboardKey);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> DisplayLeaderboardUI(string leaderboardKey);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> DisplayAllLeaderboardsUI();
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> UnlockAchievement(string achievementKey);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> IncrementAchievementProgress(string achievementKey, int steps);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> SetAchievementProgress(string achievementKey, int progress);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> RevealAchievement(string achievementKey);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode, System.Collections.Generic.List<Achievement>> LoadAchievements(bool forceReload);
        Dalrovik.Platform.Core.ServiceResponse<GoogleGameResponseCode> DisplayAllAchievementsUI();
    }

}
namespace Dalrovik.Platform.IAP {
    /// <summary>
    /// -1 unset, 0 success, positive for errors.
    /// </summary>
    public enum IAPResponseCode {
        Invalid = -1,
        Success = 0,
        ServiceNotInitialized = 1,
        ProductNotFound = 2,
        PurchaseFailed = 3,
        DeferredPurchase = 4,
        InvalidProductId = 5,
        RemoteVerificationFailed = 6,
        RemoteVerificationError = 7,
        LocalVerificationFailed = 8,
        LocalVerificationError = 9,
        PurchaseRequestInFlight = 10,
        UserCancelled = 11,
        RestoreFailed = 12,
        RefreshFailed = 13,
        ConsumeFailed = 14,
    }

    /// <summary>
    /// Internal, so only this assembly can reach the purchase service.
    /// </summary>
    internal interface IIAPService {
        Dalrovik.Platform.Core.ServiceResponse<IAPResponseCode> PurchaseProduct(string productName);
        /// <summary>
        /// Consume methods return the purchases they hand over, so each is handed over once.
        /// </summary>
        System.Collections.Generic.List<PurchasedProduct> ConsumeOutstandingPurchases();
        System.Collections.Generic.List<PurchasedProduct> ConsumeOutstandingVerificationFailedPurchases();
        System.Collections.Generic.List<PurchasedProduct> ConsumePurchases(string productName);
        System.Collections.Generic.List<PurchasedProduct> ConsumeVerificationFailedPurchases(string productName);
        System.Collections.Generic.List<string> GetProductNames();
        Product GetProduct(string productName);
        System.Collections.Generic.List<Product> GetProducts();
        int NumberPurchasedForProduct(string productName);
        int TotalNumberOfProductsPurchased();
        /// <summary>
        /// CanPurchase and HasProductInformation are synchronous checks; RestorePurchases and
        /// RefreshProducts report through responses.
        /// </summary>
        bool CanPurchase();
        bool HasProductInformation();
        void ClearPurcahseHistory();
        Dalrovik.Platform.Core.ServiceResponse<IAPResponseCode> RestorePurchases();
        Dalrovik.Platform.Core.ServiceResponse<IAPResponseCode> RefreshProducts();
    }
}
namespace Dalrovik.Platform.Kochava {
    /// <summary>
    /// Events go out as a title and value string, a title with three coordinates, or a dictionary
    /// of identity strings; nothing is returned.
    /// </summary>
    public interface IKochavaService {
        void TrackEvent(string even_title, string event_value);
        void SpacialEvent(string event_title, float x, float y, float z);
        void IdentityLinkEvent(System.Collections.Generic.Dictionary<string, string> identities);
    }
}
namespace Dalrovik.Platform.Notification {
    /// <summary>
    /// Registration returns a response; scheduling returns a bool and counting uses an out
    /// parameter.
    /// </summary>
    public interface INotificationService {
        Dalrovik.Platform.Core.ServiceResponse<NotificationResponseCode> RegisterForNotifications(NotificationRegistrationType type);
        /// <summary>
        /// Returns false when the count could not be read.
        /// </summary>
        bool NumberOfReceivedNotifications(out int numberOfReceivedNotifications, NotificationType type);
        System.Collections.Generic.List<Notification> GetReceivedNotifications(NotificationType type);
        void ConsumeReceivedNotification(Notification notification);
        void ConsumeAllReceivedNotifications(NotificationType type);
        /// <summary>
        /// A local notification can be scheduled after a TimeSpan or at a DateTime; both take the
        /// same description type.
        /// </summary>
        bool ScheduleLocalNotificationIn(System.TimeSpan time, LocalNotificationDescription notificationDescription);
        bool ScheduleLocalNotificationAt(System.DateTime time, LocalNotificationDescription notificationDescription);
        System.Collections.Generic.List<Notification> GetScheduledLocalNotifications();
        void CancelScheduledLocalNotification(Notification notification);
        void CancelScheduledLocalNotifications();
        /// <summary>
        /// Waits for a local notification and returns it with an int result.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<NotificationResponseCode, int> WaitForNextLocalNotification();
        string GetPushToken();
        string GetPushType();
        /// <summary>
        /// The remote counterpart of WaitForNextLocalNotification, with the same code and int
        /// result.
        /// </summary>
        Dalrovik.Platform.Core.ServiceResponse<NotificationResponseCode, int> WaitForNextRemoteNotification();
        void SetBadgeCount(int count);
    }

    /// <summary>
    /// Local is 0, so an unset registration type asks for local notifications only.
    /// </summary>
    public enum NotificationRegistrationType {
        Local,
        LocalAndRemote,
    }

    /// <summary>
    /// RequestInFlight is 3 here but 6 in the game-service enums, so these codes do not convert to
    /// those by cast.
    /// </summary>
    public enum NotificationResponseCode {
        Invalid = -1,
        Success = 0,
        ServiceNotInitialized = 1,
        InternalError = 2,
        RequestInFlight = 3,
        Unimplemented = 4,
        RemoteNotificationsUnavailable = 5,
    }

    /// <summary>
    /// None is 0, the default of an unset field.
    /// </summary>
    public enum NotificationType {
        None = 0,
        Local,
        Remote,
    }
}
namespace Dalrovik.Platform.Social {
    /// <summary>
    /// None (0) leaves query results in their stored order.
    /// </summary>
    public enum FriendCacheQuerySortOptions {
        None = 0,
        Ascending,
        Descending
    }

    /// <summary>
    /// Only Invalid, Success, ServiceNotIntialized and Cancelled share values with
    /// FacebookResponseCode; Failed is 2 here but 3 there, and InternalError is 5 here but 2 there.
    /// </summary>
    public enum FriendCacheResponseCode {
        Invalid = -1,
        Success = 0,
        ServiceNotIntialized = 1,
        Failed = 2,
        AuthenticationError = 3,
        PermissionError = 4,
        InternalError = 5,
        Cancelled = 6,
    }

}
