namespace Dalrovik.Platform.GameCenter
{
    public sealed class Person : Social.Person
    {
    }

    public class AchievementChallenge
    {
        public ChallengeIssuer Issuer { get; set; }
        public ChallengeState State { get; set; }
        public string AchievementKey { get; set; }
    }

    public class ScoreChallenge
    {
        public ChallengeIssuer Issuer { get; set; }
        public ChallengeState State { get; set; }
        public string LeaderboardKey { get; set; }
        public long Score { get; set; }
    }
}
