// Stand-in for Apple's Game Center (Dalrovik.Platform.GameCenter): sign-in succeeds; the challenges
// screen is printed; it holds the score challenges the host adds (AddChallenge) and no others. The
// members the game does not call do nothing.
using System.Collections.Generic;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.Social;

namespace Dalrovik.Platform.GameCenter
{
    public class GameCenterService : IGameCenterService
    {
        private bool loggedIn;
        private readonly List<ScoreChallenge> scoreChallenges = new List<ScoreChallenge>();

        public void AddChallenge(ScoreChallenge challenge) { scoreChallenges.Add(challenge); }

        private GameCenterResponseCode Ready { get { return loggedIn ? GameCenterResponseCode.Success : GameCenterResponseCode.NotLoggedIn; } }

        private static ServiceResponse<GameCenterResponseCode> Answer(GameCenterResponseCode code)
        {
            var h = new ServiceResponseHandle<GameCenterResponseCode>();
            h.Fulfill(code);
            return h.ServiceResponse;
        }

        public bool IsLoggedIn() { return loggedIn; }

        public ServiceResponse<GameCenterResponseCode> Login()
        {
            // Sign-in always succeeds at once in this stub, while Game Center sign-in can fail or
            // be cancelled by the player.
            loggedIn = true;
            System.Console.WriteLine("[gamecenter] signed in");
            return Answer(GameCenterResponseCode.Success);
        }

        public ServiceResponse<GameCenterResponseCode> DisplayChallengesUI()
        {
            if (loggedIn)
            {
                System.Console.WriteLine("[gamecenter] " + scoreChallenges.Count + " challenges shown and closed");
            }
            return Answer(Ready);
        }

        public ServiceResponse<GameCenterResponseCode, Tuple<List<AchievementChallenge>, List<ScoreChallenge>>> GetChallenges()
        {
            var h = new ServiceResponseHandle<GameCenterResponseCode, Tuple<List<AchievementChallenge>, List<ScoreChallenge>>>();
            h.Fulfill(Ready, loggedIn ? Tuple.Create(new List<AchievementChallenge>(), new List<ScoreChallenge>(scoreChallenges)) : null);
            return h.ServiceResponse;
        }

        public Person GetMe() { return null; }
        public void PostScore(long score, string leaderboardKey) { }
        public ServiceResponse<GameCenterResponseCode, List<FriendScore>> GetLeaderboardScores(GameCenterLeaderboardScoreTimeScope timeScope, GameCenterLeaderboardPlayerScope playerScope, Tuple<uint, uint> scoreRange, string leaderboardKey) { return null; }
        public ServiceResponse<GameCenterResponseCode, long> GetMyScore(GameCenterLeaderboardScoreTimeScope timeScope, string leaderboardKey) { return null; }
        public void ReportAllLeaderboards() { }
        public ServiceResponse<GameCenterResponseCode> DisplayLeaderboardUI(string leaderboardKey) { return null; }
        public ServiceResponse<GameCenterResponseCode> ReportCompletion(double percentComplete, string achievementKey) { return null; }
        public bool GetCompletion(out double percentComplete, string achievementKey) { percentComplete = 0; return false; }
        public void ReportAllAchievements() { }
        public ServiceResponse<GameCenterResponseCode> DisplayAchievementsUI() { return null; }
        public void ResetAllAchievementProgress() { }
        public ServiceResponse<GameCenterResponseCode, List<Person>> GetFriends() { return null; }
    }
}
