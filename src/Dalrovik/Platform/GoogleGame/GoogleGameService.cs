/*
 * Connects game code to player sign-in, leaderboard and achievement functions in the native
 * library "game". Most public methods create a ServiceResponseHandle, pass its pointer and a
 * static callback to a native function, and return the handle's ServiceResponse. The native side
 * then invokes the matching callback with that pointer. The callback recovers the handle, casts
 * the int response code, deserializes any JSON payload and fulfills the handle. GetMe instead pins
 * a local tuple and expects the callback to fill it before the native call returns. The
 * constructor registers Person with SerializedTypeBinder.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Dalrovik.Platform.Core;
using Dalrovik.Platform.Extensions;
using Dalrovik.Platform.Social;
using AOT;

using Newtonsoft.Json;

namespace Dalrovik.Platform.GoogleGame
{
    /// <summary>
    /// Holds no instance fields, and every native entry point and callback is static, so separate
    /// instances reach the same native functions with nothing to tell them apart.
    /// </summary>
    public class GoogleGameService : IGoogleGameService
    {
        /// <summary>
        /// Callback shape for requests that report only a status: the pointer given at the call,
        /// passed back, and an int that becomes a GoogleGameResponseCode.
        /// </summary>
        private delegate void OnGoogleGameResponseCallbackDelegate(IntPtr handle, int responseCode);

        /// <summary>
        /// Each import binds by its exact method name to the native library "game", so renaming a
        /// declaration breaks the lookup when it is first called.
        /// </summary>
        [DllImport( "game" )]
        private static extern int BFGoogleGameIsLoggedIn();

        [DllImport("game")]
        private static extern void BFGoogleGameLogin(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle);

        [DllImport("game")]
        private static extern void BFGoogleGameLogout();

        [DllImport("game")]
        private static extern void BFGoogleGameGetMe(OnGetMeCallbackDelegate callback, IntPtr handle);

        /// <summary>
        /// The score travels as a 64-bit integer and leaderboardKey as a marshalled string; the
        /// status returns through OnGoogleGameResponseCallback.
        /// </summary>
        [DllImport("game")]
        private static extern void BFGoogleGamePostScore(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle, long score, string leaderboardKey);

        /// <summary>
        /// timeScope and playerScope arrive as the int values of their enums, so enum members must
        /// keep the numbering the native side expects; maxResults is unsigned.
        /// </summary>
        [DllImport("game")]
        private static extern void BFGoogleGameGetLeaderboardScores(OnGetLeaderboardScoresCallbackDelegate callback, IntPtr handle, int timeScope, int playerScope, uint maxResults, string leaderboardKey);

        [DllImport("game")]
        private static extern void BFGoogleGameGetMyScore(OnGetMyScoreCallbackDelegate callback, IntPtr handle, int timeScope, string leaderboardKey);

        [DllImport("game")]
        private static extern void BFGoogleGameDisplayLeaderboardsUI(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle, string leaderboardKey);

        [DllImport("game")]
        private static extern void BFGoogleGameDisplayAllLeaderboardsUI(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle);

        [DllImport("game")]
        private static extern void BFGoogleGameUnlockAchievement(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle, string achievementKey);

        [DllImport("game")]
        private static extern void BFGoogleGameRevealAchievement(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle, string achievementKey);

        [DllImport("game")]
        private static extern void BFGoogleGameSetAchievementProgress(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle, string achievementKey, int progress);

        [DllImport("game")]
        private static extern void BFGoogleGameIncrementAchievementProgress(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle, string achievementKey, int steps);

        /// <summary>
        /// forceReload travels as an int, which LoadAchievements builds from its bool with ToInt32.
        /// </summary>
        [DllImport("game")]
        private static extern void BFGoogleGameLoadAchievements(OnLoadAchievementsCallbackDelegate callback, IntPtr handle, int forceReload);

        [DllImport("game")]
        private static extern void BFGoogleGameDisplayAllAchievementsUI(OnGoogleGameResponseCallbackDelegate callback, IntPtr handle);

        /// <summary>
        /// RegisterTypes is also public and static, so the Person registration can happen without
        /// creating an instance.
        /// </summary>
        public GoogleGameService()
        {
            RegisterTypes();
        }

        public static void RegisterTypes()
        {
            // Binds the GoogleGame Person type to the key "gg" in SerializedTypeBinder, rather
            // than the base Social.Person.
            SerializedTypeBinder.RegisterType("gg", typeof(Person));
        }

        /// <summary>
        /// MonoPInvokeCallback marks this static method as callable from native code in
        /// ahead-of-time builds. If the pointer does not resolve to a handle, the status is dropped
        /// and this call fulfills nothing.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnGoogleGameResponseCallbackDelegate))]
        private static void OnGoogleGameResponseCallback(IntPtr handle, int responseCode)
        {
            var serviceResponseHandle = ServiceResponseHandle<GoogleGameResponseCode>.ServiceResponseHandleFromIntPtr(handle);

            if (null != serviceResponseHandle)
            {
                // The cast does no range check, so a native code outside the enum yields an
                // undefined GoogleGameResponseCode value rather than an error.
                serviceResponseHandle.Fulfill((GoogleGameResponseCode)responseCode);
            }
        }

        /// <summary>
        /// Carries no response code, only a byte count and pointer for a JSON payload, so a failed
        /// lookup shows up only as an empty payload.
        /// </summary>
        private delegate void OnGetMeCallbackDelegate(IntPtr handle, int jsonBytesLength, IntPtr jsonBytes);

        [MonoPInvokeCallback(typeof(OnGetMeCallbackDelegate))]
        private static void OnGetMeCallback(IntPtr handle, int jsonBytesLength, IntPtr jsonBytes)
        {
            // A zero pointer is ignored. Any other value is cast straight to GCHandle, so it must
            // be the pointer GetMe allocated and has not yet freed.
            if (handle != IntPtr.Zero)
            {
                GCHandle gchandle = (GCHandle)handle;
                Core.Tuple<Person> tuple = (Core.Tuple<Person>)gchandle.Target;

                // With a length of zero, Item1 keeps the null it was created with, and GetMe
                // returns that null.
                if (jsonBytesLength > 0)
                {
                    string jsonString = jsonBytes.IntPtrByteArrayToString(jsonBytesLength);
                    // Deserializes into the GoogleGame Person subclass, so GetMe hands back that
                    // type, not the base Social.Person.
                    tuple.Item1 = JsonConvert.DeserializeObject<Person>(jsonString);
                }
            }
        }

        /// <summary>
        /// Unlike the GetMe shape, this one carries a response code alongside the payload, so a
        /// status arrives even when there is no JSON.
        /// </summary>
        private delegate void OnGetLeaderboardScoresCallbackDelegate(IntPtr handle, Int32 responseCode, Int32 jsonBytesLength, IntPtr jsonBytes);

        [MonoPInvokeCallback(typeof(OnGetLeaderboardScoresCallbackDelegate))]
        private static void OnGetLeaderboardScoresCallback(IntPtr handle, Int32 responseCode, Int32 jsonBytesLength, IntPtr jsonBytes)
        {
            var serviceResponseHandle = ServiceResponseHandle<GoogleGameResponseCode, List<FriendScore>>.ServiceResponseHandleFromIntPtr(handle);

            if (null != serviceResponseHandle)
            {
                // Stays null when the payload is empty, so callers must check the list for null as
                // well as reading the code.
                List<FriendScore> FriendScores = null;

                if (jsonBytesLength > 0)
                {
                    string jsonString = jsonBytes.IntPtrByteArrayToString(jsonBytesLength);
                    // The payload must be a JSON array, since it is deserialized straight into a
                    // List of FriendScore.
                    FriendScores = JsonConvert.DeserializeObject<List<FriendScore>>(jsonString);
                }

                // The response code is passed through as given, whether or not a list was decoded.
                serviceResponseHandle.Fulfill((GoogleGameResponseCode)responseCode, FriendScores);
            }
        }

        /// <summary>
        /// The score arrives directly as a 64-bit integer, so no JSON decoding is involved.
        /// </summary>
        private delegate void OnGetMyScoreCallbackDelegate(IntPtr handle, Int32 responseCode, Int64 score);

        [MonoPInvokeCallback(typeof(OnGetMyScoreCallbackDelegate))]
        private static void OnGetMyScoreCallback(IntPtr handle, Int32 responseCode, Int64 score)
        {
            var serviceResponseHandle = ServiceResponseHandle<GoogleGameResponseCode, Int64>.ServiceResponseHandleFromIntPtr(handle);

            if (null != serviceResponseHandle)
            {
                serviceResponseHandle.Fulfill((GoogleGameResponseCode)responseCode, score);
            }
        }

        private delegate void OnLoadAchievementsCallbackDelegate(IntPtr handle, Int32 responseCode, Int32 jsonBytesLength, IntPtr jsonBytes);
        [MonoPInvokeCallback(typeof(OnLoadAchievementsCallbackDelegate))]
        private static void OnLoadAchievementsCallback(IntPtr handle, Int32 responseCode, Int32 jsonBytesLength, IntPtr jsonBytes)
        {
            var serviceResponseHandle = ServiceResponseHandle<GoogleGameResponseCode, List<Achievement>>.ServiceResponseHandleFromIntPtr(handle);

            if (null != serviceResponseHandle)
            {
                // Null rather than an empty list when the native side sends zero bytes, matching
                // the leaderboard callback.
                List<Achievement> achievements = null;

                if (jsonBytesLength > 0)
                {
                    string jsonString = jsonBytes.IntPtrByteArrayToString(jsonBytesLength);
                    achievements = JsonConvert.DeserializeObject<List<Achievement>>(jsonString);
                }

                // The code and the possibly null list are fulfilled together on the same handle.
                serviceResponseHandle.Fulfill((GoogleGameResponseCode)responseCode, achievements);
            }
        }

        /// <summary>
        /// Answers at once from the native int result without any callback.
        /// </summary>
        public bool IsLoggedIn()
        {
            return BFGoogleGameIsLoggedIn().ToBool();
        }

        /// <summary>
        /// Returns the ServiceResponse right after the native call. It completes only when
        /// OnGoogleGameResponseCallback fulfills the handle that GCHandleAsIntPtr identifies.
        /// </summary>
        public ServiceResponse<GoogleGameResponseCode> Login()
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameLogin(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr);

            return serviceResponseHandle.ServiceResponse;
        }

        public void Logout()
        {
            // Sends no callback and returns no status, so callers cannot learn from here whether
            // sign-out succeeded.
            BFGoogleGameLogout();
        }

        /// <summary>
        /// The native call must run OnGetMeCallback before it returns, because the handle is freed
        /// on the next step and Item1 is read at once. Otherwise the result is null.
        /// </summary>
        public Person GetMe()
        {
            var tuple = Core.Tuple.Create<Person>(null);
            // GCHandle.Alloc keeps the tuple reachable and gives native code a pointer to it. Each
            // Alloc here is matched by the Free below.
            GCHandle tupleHandle = GCHandle.Alloc(tuple);

            BFGoogleGameGetMe(OnGetMeCallback, (IntPtr)tupleHandle);

            tupleHandle.Free();

            return tuple.Item1;
        }

        public ServiceResponse<GoogleGameResponseCode> PostScore(Int64 score, String leaderboardKey)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGamePostScore(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr, score, leaderboardKey);

            return serviceResponseHandle.ServiceResponse;
        }

        /// <summary>
        /// The four arguments are forwarded as given. The response's list is null when the native
        /// side returned no JSON.
        /// </summary>
        public ServiceResponse<GoogleGameResponseCode, List<FriendScore>> GetLeaderboardScores(GoogleGameLeaderboardScoreTimeScope timeScope, GoogleGameLeaderboardPlayerScope playerScope, UInt32 maxResults, String leaderboardKey)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode, List<FriendScore>>();

            BFGoogleGameGetLeaderboardScores(OnGetLeaderboardScoresCallback, serviceResponseHandle.GCHandleAsIntPtr, (int)timeScope, (int)playerScope, maxResults, leaderboardKey);

            return serviceResponseHandle.ServiceResponse;
        }

        public ServiceResponse<GoogleGameResponseCode, Int64> GetMyScore(GoogleGameLeaderboardScoreTimeScope timeScope, String leaderboardKey)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode, Int64>();

            BFGoogleGameGetMyScore(OnGetMyScoreCallback, serviceResponseHandle.GCHandleAsIntPtr, (int)timeScope, leaderboardKey);

            return serviceResponseHandle.ServiceResponse;
        }

        public ServiceResponse<GoogleGameResponseCode> DisplayLeaderboardUI(String leaderboardKey)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameDisplayLeaderboardsUI(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr, leaderboardKey);

            return serviceResponseHandle.ServiceResponse;
        }

        public ServiceResponse<GoogleGameResponseCode> DisplayAllLeaderboardsUI()
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameDisplayAllLeaderboardsUI(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr);

            return serviceResponseHandle.ServiceResponse;
        }

        public ServiceResponse<GoogleGameResponseCode> UnlockAchievement(String achievementKey)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameUnlockAchievement(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr, achievementKey);

            return serviceResponseHandle.ServiceResponse;
        }

        /// <summary>
        /// steps is forwarded unchanged with no range check, so zero or negative values reach the
        /// native side as given.
        /// </summary>
        public ServiceResponse<GoogleGameResponseCode> IncrementAchievementProgress(String achievementKey, int steps)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameIncrementAchievementProgress(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr, achievementKey, steps);

            return serviceResponseHandle.ServiceResponse;
        }

        /// <summary>
        /// progress is likewise forwarded as is, with no clamping on the managed side.
        /// </summary>
        public ServiceResponse<GoogleGameResponseCode> SetAchievementProgress(String achievementKey, int progress)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameSetAchievementProgress(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr, achievementKey, progress);

            return serviceResponseHandle.ServiceResponse;
        }

        public ServiceResponse<GoogleGameResponseCode> RevealAchievement(String achievementKey)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameRevealAchievement(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr, achievementKey);

            return serviceResponseHandle.ServiceResponse;
        }

        public ServiceResponse<GoogleGameResponseCode, List<Achievement>> LoadAchievements(bool forceReload)
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode, List<Achievement>>();

            BFGoogleGameLoadAchievements(OnLoadAchievementsCallback, serviceResponseHandle.GCHandleAsIntPtr, forceReload.ToInt32());

            return serviceResponseHandle.ServiceResponse;
        }

        public ServiceResponse<GoogleGameResponseCode> DisplayAllAchievementsUI()
        {
            var serviceResponseHandle = new ServiceResponseHandle<GoogleGameResponseCode>();

            BFGoogleGameDisplayAllAchievementsUI(OnGoogleGameResponseCallback, serviceResponseHandle.GCHandleAsIntPtr);

            return serviceResponseHandle.ServiceResponse;
        }
    }
}
