/*
 * Playground loads "004 - Playground" by running Splash for 8 seconds and then keeps the ball's
 * Rigidbody in Ball. Hit moves the ball to x, 0.55, z, sends one collide event, runs a frame and
 * returns the score difference. PlayTests covers the plunger, flippers, nudging and tilt,
 * draining, the camera, completion and the end of a game. They mostly advance time with "wait" or
 * "frames" and then read static game state and the printed screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Play on "004 - Playground": the host stands in for physics and collision detection.
public abstract class Playground : Home
{
	/// <summary>
	/// This is the name the spawned ball carries in scripts and in lookups.
	/// </summary>
	protected const string ball = "Ball(Clone)";
	/// <summary>The ball in play (some elements rename it while they hold it).</summary>
	protected readonly Rigidbody Ball;

	protected Playground()
	{
		// The 8-second wait lets the splash, table load and camera intro finish, so every test
		// starts with the ball waiting at the plunger.
		Run("Splash", "pref TableName=004 - Playground", "wait 8");
		Ball = Example.Host.Find(ball).GetComponent<Rigidbody>();
	}

	/// <summary>The ball, at rest on the table at x, z, hits the element; returns the score it made.</summary>
	protected long Hit(string element, float x, float z, string how = "")
	{
		long before = GUIGame.currentScore;
		// The how text is appended to the collide line, so a caller can pass " stay".
		Run(null, "move " + ball + " " + x + " 0.55 " + z, "collide " + element + " with " + ball + how, "frames 1");
		// For example, if the score was 200 before and 350 after, Hit returns 150.
		return GUIGame.currentScore - before;
	}
}

public class PlayTests : Playground
{
	[Fact]
	public void TheBallWaitsAtThePlungerUntilPlayAndTheCameraIntroEnds()
	{
		Assert.True(GUISettingss.isPlayStarted);
		Assert.True(LevelControl.isReadyToPlay);
		Assert.True(GUISettingss.isCameraReady);
		Assert.Equal(new Vector3(11, 0, -17.6f), Ball.position);
		Assert.Equal(new Vector3(0, 10.92739f, -28.62332f), Camera.main.transform.position);
	}

	[Fact]
	public void ThePlungerLaunchesTheBallItHoldsOnRelease()
	{
		// While the plunger axis is held at 1 the ball's z velocity stays 0. Only setting the axis
		// back to 0 launches the ball above 5.
		Run(null, "collide Plunger with " + ball, "axis Plunger = 1", "wait 0.5");
		Assert.Equal(0f, Ball.velocity.z);
		Run(null, "axis Plunger = 0", "frames 1");
		Assert.True(Ball.velocity.z > 5);
		Assert.Contains("plunger release", AudioSource.played);
	}

	[Fact]
	public void TheFlippersTurnWithTheirAxes()
	{
		Quaternion left = Example.Host.Find("Left Flipper").transform.rotation;
		Run(null, "axis Left Flipper = 1", "frames 3");
		Assert.True(Example.Host.Find("Left Flipper").GetComponent<Rigidbody>().angularVelocity.y < 0);
		Assert.NotEqual(left, Example.Host.Find("Left Flipper").transform.rotation);
		Run(null, "axis Left Flipper = 0", "axis Right Flipper = 1", "frames 3");
		Assert.True(Example.Host.Find("Right Flipper").GetComponent<Rigidbody>().angularVelocity.y > 0);
		Assert.Contains("flipper up", AudioSource.played);
		Assert.Contains("flipper down", AudioSource.played);
	}

	[Fact]
	public void QuickNudgesTiltAndPutTheBallBack()
	{
		Run(null, "move " + ball + " 3 0.55 5");
		// Three nudges 0.4 seconds apart tilt the game and put the ball back at 0, 0.6, -19.
		for (int i = 0; i < 3; i++) Run(null, "axis Nudge = 1", "wait 0.2", "axis Nudge = 0", "wait 0.2");
		Assert.Contains("Label \"TILT\"", Example.Host.Screen());
		Assert.Equal(new Vector3(0, 0.6f, -19), Ball.position);
	}

	[Fact]
	public void SlowNudgesDoNotTilt()
	{
		// Six nudges 1.2 seconds apart never tilt.
		for (int i = 0; i < 6; i++) Run(null, "axis Nudge = 1", "wait 0.2", "axis Nudge = 0", "wait 1");
		Assert.False(GUIGame.isTilt);
	}

	[Fact]
	public void ADrainedBallTakesASpareAndTheNextBallComes()
	{
		int spares = Player.Objects().Count(g => g.name == "Spare Ball(Clone)");
		// Moving the ball to z -21 drains it. Within two frames one ball and one spare object are
		// used up, and a second later two objects carry the ball name.
		Run(null, "move " + ball + " 0 0.55 -21", "frames 2");
		Assert.Equal(GUISettingss.maxBalls - 1, GUISettingss.ballsAvailable);
		Assert.Equal(spares - 1, Player.Objects().Count(g => g.name == "Spare Ball(Clone)"));
		Run(null, "wait 1");
		Assert.Equal(2, Player.Objects().Count(g => g.name == ball));
	}

	[Fact]
	public void TheCameraFollowsTheBall()
	{
		Run(null, "move " + ball + " 0 0.55 10", "wait 1");
		Assert.True(Example.Host.Find("Camera Target").transform.position.z > 3);
	}

	[Fact]
	public void LightIndicatorsRaiseTheCompletionOnceEach()
	{
		// Light 0 is triggered twice but counts once, so two distinct lights give 20% and a score
		// of 500.
		Run(null, "move " + ball + " 0 0.55 0", "trigger Percentage Light 0 with " + ball, "trigger Percentage Light 0 with " + ball, "trigger Percentage Light 1 with " + ball, "frames 1");
		Assert.Equal(20f, GUIGame.percentage);
		Assert.Contains("Label \"20% Complete\"", Example.Host.Screen());
		Assert.Equal(500, GUIGame.currentScore);
		// A ball at a height of 0 triggers light 2 without raising the completion.
		Run(null, "move " + ball + " 0 0 0", "trigger Percentage Light 2 with " + ball, "frames 1");
		Assert.Equal(20f, GUIGame.percentage);
	}

	[Fact]
	public void PastNinetyEightPercentTheChallengeIsCompleteAndCanGoOn()
	{
		// Ten obstacle ids bring the completion past 98%, which pauses the game at a time scale of
		// 0. The click at 580,390 goes on, after which the time scale is 4.
		for (int i = 0; i < 10; i++) GUIGame.obstaclesIDs.Add(i);
		Run(null, "frames 2");
		Assert.Contains("Label \"Challenge Complete\"", Example.Host.Screen());
		Assert.Contains("Button \"Next Table\"", Example.Host.Screen());
		Assert.Equal(0f, Time.timeScale);
		Run(null, "click 580 390", "frames 2");
		Assert.DoesNotContain("Challenge Complete", Example.Host.Screen());
		Assert.Equal(4f, Time.timeScale);
	}

	[Fact]
	public void NextTableKeepsTheNewBestScoreUnderTheTableJustPlayed()
	{
		// Coins keep the trial from ending the game past 48%.
		GUIAbout.koins = 3;
		try
		{
			Hit("Bumper+0+1/Obstacle", -9, 14);
			for (int i = 0; i < 10; i++) GUIGame.obstaclesIDs.Add(i);
			// The bumper hit scores 200. After completion, the click at 660,390 moves to the next
			// table and stores "004 - Playground|200".
			Run(null, "frames 2", "click 660 390", "frames 1");
		}
		finally { GUIAbout.koins = 0; }
		Assert.NotEqual("004 - Playground", GUISettingss.tableName);
		Assert.Contains("004 - Playground|200", GUISettingss.tableScores.Cast<object>());
	}

	[Fact]
	public void TheLastBallEndsTheGameAndTheBestScoreIsKeptForTheNextRun()
	{
		// Coins keep the trial from ending the game at the first ball.
		GUIAbout.koins = 3;
		try
		{
			Hit("Bumper+0+1/Obstacle", -9, 14);
			// Three drains 0.6 seconds apart use up every ball, and the game ends showing the 200
			// from the bumper as the new best.
			for (int i = 0; i < 3; i++) Run(null, "move " + ball + " 0 0.55 -21", "wait 0.6");
			Assert.Equal(0, GUISettingss.ballsAvailable);
			Assert.Contains("Label \"Game Over\"", Example.Host.Screen());
			Assert.Contains("Label \"New Best Score: 200\"", Example.Host.Screen());
		}
		finally { GUIAbout.koins = 0; }
		// Saving the prefs and starting the program again acts as a new run, so the best score
		// must come back from the saved prefs.
		PlayerPrefs.Save();
		Example.Program.Start();
		Run("Splash", "wait 2");
		Assert.Contains("004 - Playground|200", GUISettingss.tableScores.Cast<object>());
	}

	[Fact]
	public void PayPerPlayCoinsAreCheckedButNeverChargedByARefusingServer()
	{
		Serve();
		GUIAbout.koins = 3;
		try
		{
			// With coins, a drain asks the server to check pay-per-play. The server refuses, so no
			// charge request follows and the game goes on.
			Run(null, "move " + ball + " 0 0.55 -21", "wait 1");
			Assert.Contains("/Pinball/CheckPayPerPlay.php", GameServer.requests);
			Assert.DoesNotContain("/Pinball/ChargePayPerPlay.php", GameServer.requests);
			Assert.False(GUIAbout.coincharged);
			Assert.False(GUIGame.isGameOver);
		}
		finally { GUIAbout.koins = 0; }
	}
}
