/*
 * Game Center person and challenge types; only the score challenge holds data, its issuer and its
 * state.
 */
namespace Dalrovik.Platform.GameCenter
{
    public sealed class Person : Social.Person
    {
    }

    public class AchievementChallenge
    {
    }

    public class ScoreChallenge
    {
        public ChallengeIssuer Issuer { get; set; }
        public ChallengeState State { get; set; }
    }
}
