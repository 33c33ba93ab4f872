/*
 * Tests that the level's pieces and decorations behave as expected. Each test opens level 3 with
 * the same saved progress and drives it through Game.Run and Game.Play. Run takes one command per
 * argument; Play takes one string of commands joined by "|". Pieces are found by scene name, so
 * these tests depend on the level's object names and hierarchy paths.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The level pieces and decorations placed in the example's level.
public class PiecesTests {
	/// <summary>
	/// Saved-progress text passed to Game.InLevel in every test except the galaxy one; keys are in
	/// the same e{path}l{level} form as the skip list checked in RulesTests.
	/// </summary>
	const string ThreeOpen = "e0l0=3\ne0l1=3\n";

	/// <summary>
	/// Looks up an object by name on each call, so it returns the position now, not one captured
	/// earlier.
	/// </summary>
	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	[Fact]
	public void MovingStarMovesUntilItIsHit() {
		Game game = Game.InLevel(3, ThreeOpen);
		Vector3 before = At("MovingStar");
		game.Run("frames 20");
		Assert.NotEqual(before, At("MovingStar"));
		// After the launch the star is hit, and from then on fifty frames must leave its position
		// unchanged.
		game.Run("drag 50 0", "bounce Star3");
		before = At("MovingStar");
		game.Run("frames 50");
		Assert.Equal(before, At("MovingStar"));
	}

	[Fact]
	public void MeteorsSpawnCrossAndGo() {
		Game game = Game.InLevel(3, ThreeOpen);
		// No meteor exists by frame 235 after the launch, and sixteen exist twenty frames later.
		game.Run("drag 50 0", "frames 235");
		Assert.Null(GameObject.Find("MeteorVisual(Clone)"));
		game.Run("frames 20");
		Assert.Equal(16, GameObject.FindObjectsOfType(typeof(MeteorVisual)).Length);
		Vector3 before = At("MeteorVisual(Clone)");
		game.Run("frames 10");
		Assert.True(At("MeteorVisual(Clone)").x > before.x);
		// The huge meteor, made first, flies at its own speed
		Assert.Equal(10 * 0.02f * 20f, Vector3.Distance(before, At("MeteorVisual(Clone)")), 3);
		game.Run("frames 600");
		// Six hundred frames later every meteor has been removed.
		Assert.Empty(GameObject.FindObjectsOfType(typeof(MeteorVisual)));
	}

	[Fact]
	public void LightDimsWithBouncesBrightensOnStarsAndIsRestoredAtTheEnd() {
		Game game = Game.InLevel(3, ThreeOpen);
		Light light = GameObject.Find("Directional light").light;
		float original = light.intensity;
		// Three ground bounces dim the scene light and shrink the ball's own light range below 10.
		game.Play("drag 50 0|bounce Ground|bounce Ground|bounce Ground|frames 50");
		float dimmed = light.intensity;
		Assert.True(dimmed < original);
		Assert.True(GameObject.Find("Ball").light.range < 10);
		game.Play("bounce Star0|frames 50");
		Assert.True(light.intensity > dimmed - (original - dimmed) / 3);
		// Collects the remaining stars, Star0 being already taken, which must bring the light back
		// to its starting intensity to two decimal places.
		game.Play(Game.AllStars.Replace("bounce Star0|", ""));
		Assert.Equal(original, light.intensity, 2);
	}

	[Fact]
	public void AreaTriggerMovesThePivotTheLevelTurnsAbout() {
		Game game = Game.InLevel(3, ThreeOpen);
		// A plain drag leaves Level at the origin, while the same drag after the Area trigger
		// moves it.
		game.Run("drag 200 0");
		Assert.Equal(Vector3.zero, At("Level"));
		game.Run("trigger Area", "drag 200 0");
		Assert.NotEqual(Vector3.zero, At("Level"));
	}

	[Fact]
	public void TrailColoursShiftPastHalfTheLimit() {
		Game game = Game.InLevel(3, ThreeOpen);
		ParticleAnimator trail = GameObject.Find("Ball/Ball").GetComponent<ParticleAnimator>();
		Color start = trail.colorAnimation[0];
		game.Run("drag 50 0");
		// Set after the launch and before the bounces, so they count against a limit of 10.
		GameController.GetGameRules().hitLimit = 10;
		// Six ground bounces leave the trail colour unchanged, while the seventh changes it.
		game.Play("bounce Ground|bounce Ground|bounce Ground|bounce Ground|bounce Ground|bounce Ground");
		Assert.Equal(start, trail.colorAnimation[0]);
		game.Run("bounce Ground");
		Assert.True(trail.colorAnimation[0].g < start.g);
		// Red moves a quarter of the way to 1: a start of 0.2 would become 0.2 + 0.8 / 4 = 0.4.
		Assert.Equal(start.r + (1 - start.r) / 4, trail.colorAnimation[0].r, 3);
	}

	[Fact]
	public void HoleSwallowsTheBall() {
		Game game = Game.InLevel(3, ThreeOpen);
		GameObject ball = GameObject.Find("Ball");
		game.Run("drag 50 0", "trigger Hole");
		Assert.False(ball.active);
	}

	[Fact]
	public void DecorationsMove() {
		Game game = Game.InLevel(3, ThreeOpen);
		Quaternion planet = GameObject.Find("Planet").transform.rotation, orbit = GameObject.Find("SatelliteOrbit").transform.rotation;
		Vector3 star = At("ShootingStar"), cloud = At("DriftCloud"), follower = At("BallFollower");
		// Shifting the ball 5 units right is what the follower must track within twenty frames.
		GameObject.Find("Ball").transform.position += new Vector3(5, 0, 0);
		game.Run("frames 20");
		Assert.NotEqual(planet.eulerAngles, GameObject.Find("Planet").transform.eulerAngles);
		Assert.NotEqual(orbit.eulerAngles, GameObject.Find("SatelliteOrbit").transform.eulerAngles);
		Assert.Equal(Vector3.zero, GameObject.Find("SatelliteOrbit/Satellite").transform.eulerAngles);
		Assert.NotEqual(star, At("ShootingStar"));
		Assert.NotEqual(cloud, At("DriftCloud"));
		Assert.True(At("BallFollower").x > follower.x);
		// StarDust must draw one render-queue slot after ShootingStar.
		Assert.Equal(GameObject.Find("ShootingStar").renderer.material.renderQueue + 1, GameObject.Find("StarDust").renderer.material.renderQueue);
		Assert.Equal("", GameObject.Find("Background").animation.playing);
		Assert.Contains("DontGoThroughThings depricated!", Player.Errors);
		// Pausing shows Cloud0 and stops the drifting cloud.
		game.Run("click PauseButton");
		Assert.True(GameObject.Find("Cloud0").active);
		cloud = At("DriftCloud");
		game.Run("frames 20");
		Assert.Equal(cloud, At("DriftCloud"));
	}

	[Fact]
	public void GalaxyCompleteBallCircles() {
		// Writes one e0lN=3 line for each N from 0 to 13, opening level 15 with all fourteen
		// before it filled in.
		Game game = Game.InLevel(15, string.Concat(Enumerable.Range(0, 14).Select(l => "e0l" + l + "=3\n")));
		game.Play("drag 50 0|" + Game.AllStars + "|click StartButton|frames 300");
		Vector3 before = At("GalaxyCompleteBall");
		game.Run("frames 20");
		Assert.NotEqual(before, At("GalaxyCompleteBall"));
	}
}
