// Jobs 14, 18 and 19: the score text, the orientation triggers and the frame rate text.
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	[Fact]
	public void ScoreTextFollowsTheScore()
	{
		StartGame();
		var zombie = VisibleZombie();
		// 20 damage kills the zombie, and one 10-point kill reaches the text within 0.05 seconds.
		zombie.applyDamage(20);
		Run("wait 0.05");
		Assert.Equal("score: 10", Text("ScoreText"));
	}

	[Fact]
	public void TurningTheDeviceSetsTheAnimatorTriggerAlsoWhilePaused()
	{
		StartGame();
		Assert.Contains("animator: trigger LandscapeLeft", Run("tilt LandscapeLeft", "wait 0.55"));
		// FaceUp and Unknown orientations set no animator trigger.
		Assert.DoesNotContain("animator:", Run("tilt FaceUp", "wait 0.55", "tilt Unknown", "wait 0.55"));
		// The trigger still fires while the game is backgrounded and timeScale is 0.
		Run("pause");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("animator: trigger Portrait", Run("tilt Portrait", "wait 0.55"));
	}

	[Fact]
	public void FpsTextShowsTheAverageFrameRate()
	{
		StartGame();
		Run("wait 0.6");
		// After 0.6 seconds of frames the text shows the average rate with two decimals.
		Assert.Equal("60.00", Get<GUIText>("FPS").text);
	}
}
