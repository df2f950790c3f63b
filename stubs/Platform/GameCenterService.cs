// Stand-in for Apple's Game Center (Dalrovik.Platform.GameCenter): sign-in succeeds; the local
// player's best scores and achievement completion are kept; screens are printed; no friends and no
// challenges unless a test adds them (AddChallenge).
using System.Collections.Generic;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.Social;

namespace Dalrovik.Platform.GameCenter
{
    public class GameCenterService : IGameCenterService
    {
        private bool loggedIn;
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> completion = new Dictionary<string, double>();
        private readonly List<AchievementChallenge> achievementChallenges = new List<AchievementChallenge>();
        private readonly List<ScoreChallenge> scoreChallenges = new List<ScoreChallenge>();

        public void AddChallenge(ScoreChallenge challenge) { scoreChallenges.Add(challenge); }
        public void AddChallenge(AchievementChallenge challenge) { achievementChallenges.Add(challenge); }

        private GameCenterResponseCode Ready { get { return loggedIn ? GameCenterResponseCode.Success : GameCenterResponseCode.NotLoggedIn; } }

        private static ServiceResponse<GameCenterResponseCode> Answer(GameCenterResponseCode code)
        {
            var h = new ServiceResponseHandle<GameCenterResponseCode>();
            h.Fulfill(code);
            return h.ServiceResponse;
        }

        private ServiceResponse<GameCenterResponseCode, T> Answer<T>(T value)
        {
            var h = new ServiceResponseHandle<GameCenterResponseCode, T>();
            h.Fulfill(Ready, loggedIn ? value : default(T));
            return h.ServiceResponse;
        }

        private ServiceResponse<GameCenterResponseCode> Screen(string what)
        {
            if (loggedIn)
            {
                System.Console.WriteLine("[gamecenter] " + what + " shown and closed");
            }
            return Answer(Ready);
        }

        public bool IsLoggedIn() { return loggedIn; }

        public ServiceResponse<GameCenterResponseCode> Login()
        {
            loggedIn = true;
            System.Console.WriteLine("[gamecenter] signed in");
            return Answer(GameCenterResponseCode.Success);
        }

        public Person GetMe()
        {
            return loggedIn ? new Person { PersonId = "G:1000000001", Alias = "Player" } : null;
        }

        public void PostScore(long score, string leaderboardKey)
        {
            long best;
            if (loggedIn && (!scores.TryGetValue(leaderboardKey, out best) || score > best))
            {
                scores[leaderboardKey] = score;
            }
        }

        /// <summary>Only the local player is on a board; scoreRange is (first rank, count).</summary>
        public ServiceResponse<GameCenterResponseCode, List<FriendScore>> GetLeaderboardScores(GameCenterLeaderboardScoreTimeScope timeScope, GameCenterLeaderboardPlayerScope playerScope, Tuple<uint, uint> scoreRange, string leaderboardKey)
        {
            var list = new List<FriendScore>();
            long best;
            if (scores.TryGetValue(leaderboardKey, out best) && (scoreRange == null || (scoreRange.Item1 <= 1 && scoreRange.Item1 + scoreRange.Item2 > 1)))
            {
                list.Add(new FriendScore { Person = GetMe(), Score = best, Rank = 1 });
            }
            return Answer(list);
        }

        public ServiceResponse<GameCenterResponseCode, long> GetMyScore(GameCenterLeaderboardScoreTimeScope timeScope, string leaderboardKey)
        {
            long best;
            scores.TryGetValue(leaderboardKey, out best);
            return Answer(best);
        }

        /// <summary>Scores are kept when posted, so nothing waits to be sent.</summary>
        public void ReportAllLeaderboards() { }

        public ServiceResponse<GameCenterResponseCode> DisplayLeaderboardUI(string leaderboardKey) { return Screen("leaderboard " + leaderboardKey); }

        public ServiceResponse<GameCenterResponseCode> ReportCompletion(double percentComplete, string achievementKey)
        {
            double known;
            if (loggedIn && (!completion.TryGetValue(achievementKey, out known) || percentComplete > known))
            {
                completion[achievementKey] = percentComplete;
            }
            return Answer(Ready);
        }

        public bool GetCompletion(out double percentComplete, string achievementKey)
        {
            return completion.TryGetValue(achievementKey, out percentComplete);
        }

        public void ReportAllAchievements() { }

        public ServiceResponse<GameCenterResponseCode> DisplayAchievementsUI() { return Screen("achievements"); }

        public void ResetAllAchievementProgress() { completion.Clear(); }

        public ServiceResponse<GameCenterResponseCode, List<Person>> GetFriends() { return Answer(new List<Person>()); }

        public ServiceResponse<GameCenterResponseCode> DisplayChallengesUI() { return Screen((achievementChallenges.Count + scoreChallenges.Count) + " challenges"); }

        public ServiceResponse<GameCenterResponseCode, Tuple<List<AchievementChallenge>, List<ScoreChallenge>>> GetChallenges()
        {
            return Answer(Tuple.Create(new List<AchievementChallenge>(achievementChallenges), new List<ScoreChallenge>(scoreChallenges)));
        }
    }
}
