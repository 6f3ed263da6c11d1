/*
 * Each test drives one table element of the Playground fixture, either through Hit or through host
 * script lines such as "move", "trigger", "collide", "frames" and "wait". It then checks the
 * score, the ball's Rigidbody state, name and parent, and the sound names gathered in
 * AudioSource.played. Hit returns a score difference. Tests that call Run directly compare the
 * absolute GUIGame.currentScore, so they rely on the score being 0 after the fixture constructor
 * loads the table. Timed behaviour is checked by advancing the host with "wait" between asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Every element's reaction to the ball, through its own collision and trigger handlers.
public class ElementTests : Playground
{
	[Fact]
	public void TheBumperScoresKicksTheBallAwayAndSinks()
	{
		Transform body = Example.Host.Find("Bumper+0+1/Obstacle").transform;
		// The first hit scores 200, pushes the ball towards negative x, lowers the bumper body and
		// turns its light on.
		Assert.Equal(200, Hit("Bumper+0+1/Obstacle", -9, 14));
		Assert.True(Ball.velocity.x < 0);
		Assert.True(body.localPosition.y < 0);
		Assert.True(body.Find("Light").GetComponent<Light>().enabled);
		Assert.Contains("bumper", AudioSource.played);
		// An immediate second hit at the same spot scores 0 while the bumper is still down.
		Assert.Equal(0, Hit("Bumper+0+1/Obstacle", -9, 14));
	}

	[Fact]
	public void PlainHitsScore()
	{
		Assert.Equal(150, Hit("Door+2+3/Obstacle", 0, 13));
		Assert.Equal(400, Hit("Seesaw+8+9/Obstacle", 6, 7));
		Assert.Equal(250, Hit("Spinner+10+11/Obstacle", -4, 1));
		Assert.Equal(200, Hit("Target_03+13+14/Obstacle/SubObstacle", 8, 1));
		Assert.Equal(50, Hit("Ball_Pusher+18+19/Obstacle", 8, -5));
		// The ramp is entered through its Entry trigger instead of a collision. 150 + 400 + 250 +
		// 200 + 50 = 1050 from the hits above, so the ramp accounts for the remaining 150 of the
		// 1200 total.
		Run(null, "move " + ball + " 8 2 14", "trigger Ramp+4+5/Obstacle/Entry with " + ball, "frames 1");
		Assert.Equal(1200, GUIGame.currentScore);
	}

	[Fact]
	public void ALightTurnsOnForABallAboveTheFloorOnly()
	{
		Renderer light = Example.Host.Find("Light+3+4/Obstacle").renderer;
		// At a height of 0.2 the trigger scores nothing, so the light reacts only to a ball raised
		// to the 0.55 used elsewhere.
		Run(null, "move " + ball + " 4 0.2 14", "trigger Light+3+4/Obstacle with " + ball, "frames 1");
		Assert.Equal(0, GUIGame.currentScore);
		// Two triggers within one frame still add only 250, so a single lighting counts once. The
		// texture goes back to "light off" after the 4-second wait.
		Run(null, "move " + ball + " 4 0.55 14", "trigger Light+3+4/Obstacle with " + ball, "trigger Light+3+4/Obstacle with " + ball, "frames 1");
		Assert.Equal(250, GUIGame.currentScore);
		Assert.Equal("light on", light.material.mainTexture.name);
		Run(null, "wait 4");
		Assert.Equal("light off", light.material.mainTexture.name);
	}

	[Fact]
	public void CatchersHoldTheBallAndLetItGo()
	{
		// A ball still held by something else is not taken, and does not keep the roller from the next.
		Ball.transform.parent = Example.Host.Find("Bumper+0+1").transform;
		// The ball is parented to the bumper here, so the roller scores 0 and does not take it.
		// Once the parent is cleared, the same hit scores 250.
		Assert.Equal(0, Hit("Roller+5+6/Obstacle/Rollers", -8, 7));
		Ball.transform.parent = null;
		Assert.Equal(250, Hit("Roller+5+6/Obstacle/Rollers", -8, 7));
		Assert.True(Ball.isKinematic);
		Run(null, "wait 1");
		Assert.False(Ball.isKinematic);
		Assert.Null(Ball.transform.parent);

		// The saucer sets the ball to a height of exactly 1. After a second it releases the ball
		// and gives it an upward velocity.
		Assert.Equal(250, Hit("Saucer_01+6+7/Obstacle", -3, 9));
		Assert.Equal(1f, Ball.position.y);
		Run(null, "wait 1");
		Assert.False(Ball.isKinematic);
		Assert.True(Ball.velocity.y > 0);

		Assert.Equal(250, Hit("Whirlwind+17+18/Obstacle", 4, -5));
		// While the whirlwind holds the ball, the ball's name starts with "1-". After 2.5 seconds
		// the plain name and a non-kinematic body come back.
		Assert.StartsWith("1-", Ball.name);
		Run(null, "wait 2.5");
		Assert.Equal(ball, Ball.name);
		Assert.False(Ball.isKinematic);

		// The first target sends the ball back down the table.
		Assert.Equal(170, Hit("Target_01+11+12/Obstacle", 0, 1));
		Assert.True(Ball.isKinematic);
		Run(null, "wait 1");
		Assert.False(Ball.isKinematic);
		Assert.True(Ball.velocity.z < 0);
	}

	[Fact]
	public void TheSecondSaucerReleasesItsReserveBall()
	{
		// The trailing " stay" makes this a collision-stay event. Saucer A scores 230 and sets
		// Saucer B's ball loose, so two balls are active.
		Assert.Equal(230, Hit("Saucer_02+7+8/Obstacle/Saucer A", 0, 8, " stay"));
		Assert.Equal(2, GUISettingss.numActiveBalls);
		Assert.False(Example.Host.Find("Saucer_02+7+8/Obstacle/Saucer B/Ball").GetComponent<Rigidbody>().isKinematic);
		Run(null, "wait 4");
		Assert.Contains("saucer out", AudioSource.played);
	}

	[Fact]
	public void TheSlingshotKicksTheBallBackAndItsBandStretches()
	{
		Assert.Equal(150, Hit("Slingshot+9+10/Obstacle", -6, 2));
		Assert.True(Ball.velocity.x > 0);
		Run(null, "wait 0.2");
		Assert.Contains("slingshot", AudioSource.played);
		Assert.Contains("slingshot back", AudioSource.played);
		// By 0.2 seconds after the kick, both slingshot sounds have played and the band's scale is
		// back to one.
		Assert.Equal(Vector3.one, Example.Host.Find("Slingshot+9+10/Obstacle/SubObstacle").transform.localScale);
	}

	[Fact]
	public void TheSecondTargetGoesDownAndComesBack()
	{
		Transform target = Example.Host.Find("Target_02+12+13/Obstacle/SubObstacle").transform;
		Assert.Equal(180, Hit("Target_02+12+13/Obstacle/SubObstacle", 4, 1));
		Run(null, "wait 0.5");
		// Half a second after the hit the target sits at -1. After 4 more seconds it is back at 0
		// and has played "target up".
		Assert.Equal(-1f, target.localPosition.y);
		Run(null, "wait 4");
		Assert.Equal(0f, target.localPosition.y);
		Assert.Contains("target up", AudioSource.played);
	}

	[Fact]
	public void ATeleportSendsTheBallOutOfItsPartner()
	{
		Transform exit = Example.Host.Find("Hole_Out/Teleport").transform;
		// The ball ends up parented to the exit teleport, and a second later it is released, no
		// longer kinematic.
		Assert.Equal(250, Hit("Teleport+14+15*-8*0*-6*-8*0*-6/Teleport", -8, -3));
		Assert.Equal(exit, Ball.transform.parent);
		Run(null, "wait 1");
		Assert.Null(Ball.transform.parent);
		Assert.False(Ball.isKinematic);
		Assert.Contains("teleport out", AudioSource.played);
	}

	[Fact]
	public void TheBallPusherTakesBackABallItLetGoWhileAnotherWaits()
	{
		BallPusher pusher = Example.Host.Find("Ball_Pusher+18+19/Obstacle").GetComponent<BallPusher>();
		// A second ball, at rest above the floor, keeps the pusher's list from being cleared.
		new GameObject("Ball B", typeof(Rigidbody)).transform.position = new Vector3(8, 5, -5);
		// Ball B collides with the pusher first, so the pusher still holds a ball when the played
		// ball comes back.
		Run(null, "collide Ball_Pusher+18+19/Obstacle with Ball B");
		Assert.Equal(50, Hit("Ball_Pusher+18+19/Obstacle", 8, -5));
		Run(null, "collide Ball_Pusher+18+19/Obstacle with " + ball);
		Assert.Contains(Ball, pusher.balls.Cast<object>());
	}

	[Fact]
	public void VorticesPullAndPush()
	{
		Run(null, "move " + ball + " -2 0.55 -4", "trigger Vortex+15+16/Obstacle with " + ball, "frames 1");
		Assert.True(Ball.velocity.x < 0);
		Run(null, "move " + ball + " 0 0.55 -4", "trigger Pipe_Vortex+16+17/Obstacle with " + ball, "frames 1");
		Assert.True(Ball.velocity.y > 0);
	}

	[Fact]
	public void WallsAndTheTableSoundWhenHitHard()
	{
		Run(null, "move " + ball + " 0 0.55 -8");
		Ball.velocity = new Vector3(0, 0, -10);
		// Hits at a speed of 10, first against a wall and then downward onto the table, should
		// each play a sound.
		Run(null, "collide " + ball + " with S_Wall+19+20/Obstacle", "move " + ball + " 0 2 0");
		Ball.velocity = new Vector3(0, -10, 0);
		Run(null, "collide Table/Table_New/Table with " + ball);
		Assert.Contains("wall", AudioSource.played);
		Assert.Contains("table hit", AudioSource.played);
	}
}
