/*
 * Drives the game through the Game helper to check the screens that end a galaxy. These are the
 * share buttons, the galaxy-complete HUD and the press that leaves it, the lite edition's return
 * to the episodes, and the final galaxy's panning cut scene. Each test opens levels through prefs
 * built by Open, plays the last level to its end, and then reads the opened URLs, the enabled menu
 * component and the level list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The galaxy-end scene, the finale and the social HUD.
public class CutSceneTests {
	/// <summary>
	/// Builds prefs lines that give the first levels of a galaxy the value 3. For example, Open(0,
	/// 2) gives "e0l0=3\ne0l1=3\n", so Open(g, 14) opens level 15 of galaxy g.
	/// </summary>
	static string Open(int galaxy, int levels) {
		return string.Concat(Enumerable.Range(0, levels).Select(l => "e" + galaxy + "l" + l + "=3\n"));
	}

	[Fact]
	public void SocialButtonsShareTheMenuMessageAndHideInTheEpisodes() {
		Game game = new Game();
		game.Run("frames 30", "click TwitterButton");
		// Player.Opened records each URL the game opens, so Single also checks that exactly one
		// share happened.
		Assert.Equal("http://twitter.com/intent/tweet?text=Started%20playing%20AstroComet", Player.Opened.Single());
		Assert.True(Game.Menu<Main3D>().enabled);
		game.Run("tap EpisodesButton", "frames 10");
		Assert.DoesNotContain("TwitterButton", game.Screen());
	}

	[Fact]
	public void GalaxyCompleteShareStaysAPressGoesOnToTheNextGalaxy() {
		Game game = Game.InLevel(15, Open(0, 14));
		game.Play("drag 50 0|" + Game.AllStars + "|click StartButton|frames 300");
		Assert.Contains("gui label \"Galaxy Complete\"", game.Screen());
		game.Run("click FacebookButton", "frames 200");
		Assert.Contains("Completed%201.%20HelloWorld%20in%20AstroComet", Player.Opened.Single());
		Assert.NotNull(Game.Menu<GalaxyCompleteHUD>());
		// A press anywhere else, rather than a share button, leaves the HUD and loads the first
		// level of the next galaxy, path 1.
		game.Run("drag 0 0", "frames 300");
		Assert.Equal(1, GameController.GetLevelList().currentPath);
		Assert.Equal(0, GameController.GetLevelList().currentLevel);
		Assert.Equal("CoCube", GameController.GetLevelList().newLevelName);
		Assert.NotNull(GameObject.Find("Level"));
	}

	[Fact]
	public void LiteGalaxyCompleteReturnsToTheEpisodes() {
		Game game = Game.InLevel(15, "", "--lite");
		game.Play("drag 50 0|" + Game.AllStars + "|click StartButton|frames 300|drag 0 0|frames 300");
		Assert.True(Game.Menu<EpisodeSelectionMenu3D>().enabled);
		Assert.Equal(0, GameController.GetLevelList().currentPath);
	}

	[Fact]
	public void FinalePansDragsToTheEndSharesAndReturnsToTheEpisodes() {
		Game game = Game.WithPrefs(Open(6, 14));
		// Three swipes page the episode menu over to the seventh galaxy before it is tapped.
		game.Play("frames 30|tap EpisodesButton|frames 100|drag -300 0|frames 60|drag -300 0|frames 60|drag -300 0|frames 60|tap 7. Finale|frames 100|tap 15|frames 300");
		game.Play("drag 50 0|" + Game.AllStars + "|click StartButton|frames 300");
		Assert.NotNull(Game.Menu<CutSceneRelief>());
		float start = Camera.main.transform.position.x;
		game.Run("frames 800");
		Assert.NotEqual(start, Camera.main.transform.position.x);
		Assert.DoesNotContain("StartButton", game.Screen());
		game.Run("drag -3000 0", "frames 60");
		// The long swipe runs the pan to its last camera marker, and the positions are compared to
		// one decimal place.
		Assert.Equal(GameObject.Find("CamPos3").transform.position.x, Camera.main.transform.position.x, 1);
		game.Run("click FacebookButton");
		Assert.Contains("Completed%20the%20final%20galaxy%20in%20AstroComet%21", Player.Opened.Single());
		game.Run("click StartButton", "frames 200");
		Assert.True(Game.Menu<EpisodeSelectionMenu3D>().enabled);
	}
}
