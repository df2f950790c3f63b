using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void ShotAtTheWindScores()
	{
		var s = new Session();
		s.Play("Game-Easy");
		Assert.Contains("play high_score", s.Shoot(true));
		Assert.Equal(1, UserdataStorage.getHighScore("Game-Easy"));
		s.Shoot(false);
		Assert.Equal(0, UserdataStorage.getCurrentScore("Game-Easy"));
	}
}
