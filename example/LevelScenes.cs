using UnityEngine;
using System.Collections.Generic;

// The example's scenes of the levels, the galaxy ends and the finale: what a designer placed in
// Unity, reduced to the objects, names, tags, components and public fields that the scripts look up.
static class LevelScenes {
	// Any level name of LevelList.cs: one generic level. Objects made later get Awake later,
	// so the camera (GameRules, which starts the first goal) comes last.
	public static void BuildLevel(string name) {
		// Prefabs
		GameObject starVisual = Mesh("StarVisual", null, Vector3.zero, Vector3.one, "star");
		starVisual.AddComponent<SphereCollider>();
		starVisual.AddComponent<AudioSource>();
		StarVisual visual = starVisual.AddComponent<StarVisual>();
		visual.Normal = Tex("star_normal");
		visual.Toggle = Tex("star_toggle");
		visual.RedGiant = Tex("star_redgiant");
		visual.SuperNova = Tex("star_supernova");
		visual.starLitClips = new List<AudioClip> { new AudioClip("star_lit_1", 1), new AudioClip("star_lit_2", 1) };
		Player.Asset(starVisual);
		GameObject starLit = Effect("StarLitEffect");
		GameObject meteor = Mesh("MeteorVisual", null, Vector3.zero, Vector3.one, "meteor");
		meteor.tag = "Meteor";
		// Ball.OnTriggerEnter checks this tag: a meteor removes an extra ball or fails the current
		// goal. The collider must be a trigger for that message to come.
		meteor.AddComponent<SphereCollider>().isTrigger = true;
		meteor.AddComponent<MeteorVisual>();
		Player.Asset(meteor);
		GameObject lightPlane = Player.Asset(Mesh("LightPlane", null, Vector3.zero, Vector3.one, "light_plane"));

		// The level: ground, stars, goals and the level pieces
		GameObject level = Make("Level", null, Vector3.zero);
		level.AddComponent<Level>();
		GameObject ground = Mesh("Ground", level, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40), "walls");
		// Ball.Start looks under the object named "Level" for colliders tagged "ground" and moves
		// them to Ball.LayerLevel. Without the tag or the BoxCollider, the ball's downward raycast
		// finds no ground and keeps putting the ball back.
		ground.tag = "ground";
		ground.AddComponent<BoxCollider>();

		GameObject walls = Make("Walls", level, Vector3.zero);
		GameObject star0 = MakeWall("Star0", walls, new Vector3(-14, 1, 14), StarVisual.starMode.normal, starVisual, starLit);
		GameObject star1 = MakeWall("Star1", walls, new Vector3(14, 1, 14), StarVisual.starMode.toggle, starVisual, starLit);
		GameObject star2 = MakeWall("Star2", walls, new Vector3(14, 1, -14), StarVisual.starMode.redGiant, starVisual, starLit);
		GameObject mover = Make("MovingStar", walls, Vector3.zero);
		// Star3 is a child of MovingStar, so it goes wherever that object is moved.
		GameObject star3 = MakeWall("Star3", mover, new Vector3(-14, 1, -14), StarVisual.starMode.normal, starVisual, starLit);
		GameObject star4 = MakeWall("Star4", walls, new Vector3(0, 1, 16), StarVisual.starMode.normal, starVisual, starLit);
		GameObject star5 = MakeWall("Star5", walls, new Vector3(16, 1, 0), StarVisual.starMode.normal, starVisual, starLit);
		GameObject star6 = MakeWall("Star6", walls, new Vector3(0, 1, -16), StarVisual.starMode.toggle, starVisual, starLit);
		StarMover starMover = mover.AddComponent<StarMover>();
		// The path nodes hang under the level, not under the mover, so moving the mover does not
		// drag its own path along. The first node is where Star3 starts, since the mover sits at
		// the origin.
		starMover.pathNodes.Add(Make("MoverNode0", level, new Vector3(-14, 1, -14)).transform);
		starMover.pathNodes.Add(Make("MoverNode1", level, new Vector3(-14, 1, -4)).transform);

		GameObject path0 = Make("Path0", Make("Goals", level, Vector3.zero), Vector3.zero);
		GameObject goal0 = Make("0", path0, Vector3.zero);
		goal0.AddComponent<GoalHitAllWalls>().walls = new List<GameObject> { star0, star1, star2, star3 };
		// Star4 is hidden as a condition of goal 0 and is the first star in the order of goal 1.
		goal0.AddComponent<ConditionHideWall>().walls = new List<GameObject> { star4 };
		Make("1", path0, Vector3.zero).AddComponent<GoalHitAllWallsOrder>().walls = new List<GameObject> { star4, star5, star6 };

		GameObject spawner = Make("MeteorSpawner", level, new Vector3(-30, 1, 0));
		// Turning 90 degrees about y points the spawner's forward axis (local +z) along world +x,
		// into the level from its place at x = -30.
		spawner.transform.rotation = Quaternion.Euler(0, 90, 0);
		spawner.AddComponent<MeteorSpawner>().meteorVisual = meteor;
		GameObject area = Make("Area", level, new Vector3(10, 1, 0));
		area.AddComponent<BoxCollider>().size = new Vector3(20, 2, 40);
		// The box spans x 0 to 20, y 0 to 2 and z -20 to 20 in world space. The pivot at local y
		// -1 lies at y 0, the ground's top (the ground is 1 high, centred at -0.5).
		area.AddComponent<AreaTrigger>().pivot = Make("AreaPivot", area, new Vector3(0, -1, 0)).transform;
		GameObject hole = Mesh("Hole", level, new Vector3(-6, 0, 0), new Vector3(3, 0.1f, 3), "hole");
		hole.AddComponent<SphereCollider>().isTrigger = true;
		hole.AddComponent<Hole>().wallColor = Color.black;

		// The ball
		GameObject ballObj = Mesh("Ball", null, new Vector3(0, 1, 0), Vector3.one, "ball");
		ballObj.tag = "Player";
		ballObj.AddComponent<Rigidbody>();
		// Ball.Start casts its collider to SphereCollider to read the radius, so the ball needs
		// exactly this collider type.
		ballObj.AddComponent<SphereCollider>();
		ballObj.AddComponent<TrailRenderer>().material = new Material("ball_trail");
		ballObj.AddComponent<Animation>();
		Ball ball = ballObj.AddComponent<Ball>();
		ball.hitEffect = Effect("HitEffect");
		ball.explodeEffect = Effect("ExplodeEffect");
		// Ball hides this object one second after each level start and shows it again in
		// EnableRenderers.
		ball.ballStartTrail = Make("BallStartTrail", ballObj, Vector3.zero);
		ball.ballColor = new Color(1, 0.9f, 0.5f);
		// Ball.moods has four entries from its field initializer, one per star rating, so this
		// fills ball_mood1 to ball_mood4.
		for (int i = 0; i < ball.moods.Length; i++) {
			ball.moods[i] = new Material("ball_mood" + (i + 1));
		}
		ballObj.AddComponent<DontGoThroughThings>();
		// The child is named "Ball" on purpose: Ball.Start finds its particle emitter with
		// transform.Find("Ball").
		GameObject particles = Make("Ball", ballObj, Vector3.zero);
		particles.AddComponent<ParticleEmitter>();
		particles.AddComponent<ParticleAnimator>().colorAnimation = new Color[] { Color.white, Color.yellow, Color.cyan, Color.gray, Color.black };
		particles.AddComponent<TrailColorManager>();

		// Lights and decorations
		GameObject sun = Make("Directional light", null, new Vector3(0, 30, 0));
		sun.transform.rotation = Quaternion.Euler(50, 30, 0);
		Light light = sun.AddComponent<Light>();
		light.type = LightType.Directional;
		light.intensity = 0.6f;
		LightController lightController = sun.AddComponent<LightController>();
		lightController.lightPlane = lightPlane;
		lightController.levelGeometry = ground;
		GameObject planet = Mesh("Planet", null, new Vector3(-34, -5, 20), new Vector3(4, 4, 4), "planet");
		Rotator rotator = planet.AddComponent<Rotator>();
		rotator.speed = 20;
		rotator.ratiodifference = 2;
		// The moon inherits the planet's scale of 4, so its local x of 1 puts it 4 units from the
		// planet's centre.
		Mesh("Moon", planet, new Vector3(1, 0, 0), new Vector3(0.3f, 0.3f, 0.3f), "moon");
		GameObject orbit = Make("SatelliteOrbit", null, new Vector3(34, -5, 20));
		orbit.AddComponent<Satellite>().speed = 30;
		Mesh("Satellite", orbit, new Vector3(0, 4, 0), Vector3.one, "satellite");
		GameObject shootingStar = Make("ShootingStar", null, new Vector3(-30, -5, -24));
		TrailRenderer starTrail = shootingStar.AddComponent<TrailRenderer>();
		starTrail.time = 0.5f;
		starTrail.material = new Material("shooting_star_trail");
		ShootingStar shooting = shootingStar.AddComponent<ShootingStar>();
		shooting.maxdistance = 60;
		shooting.minspeed = 10;
		shooting.maxspeed = 20;
		shooting.bounds = new Vector3(0, 0, 10);
		GameObject dust = Make("StarDust", shootingStar, Vector3.zero);
		dust.AddComponent<ParticleRenderer>().material = new Material("star_dust");
		dust.AddComponent<RenderQueue>();
		GameObject cloud = Mesh("DriftCloud", null, new Vector3(-40, -4, 24), new Vector3(10, 1, 4), "cloud");
		CloudMover cloudMover = cloud.AddComponent<CloudMover>();
		cloudMover.speed = 0.01f;
		cloudMover.targetPosition = new Vector3(40, -4, 24);
		cloudMover.loop = true;
		Make("BallFollower", null, new Vector3(0, 10, -10)).AddComponent<CameraFollow>().target = ballObj.transform;

		// The pivot, the help hand's touch ring and the background
		Make("PivotPoint", null, Vector3.zero);
		GameObject ring = Make("UI_touch_ring", null, new Vector3(0, 2, -10));
		for (int i = 0; i < 3; i++) {
			// Points at x -6, 0 and 6; the middle one sits 3 further toward -z.
			Make("p" + i, ring, new Vector3(-6 + 6 * i, 0, i == 1 ? -3 : 0));
		}
		GameObject background = Mesh("Background", null, new Vector3(0, -10, 0), new Vector3(120, 1, 120), "background");
		background.AddComponent<Animation>();
		TexturePanner panner = background.AddComponent<TexturePanner>();
		panner.speedx = 0.1f;
		panner.speedy = 0.05f;
		panner.time = 10;

		// The camera, looking down at the level
		GameObject cam = Make("MainCamera", null, new Vector3(0, 50, 0));
		// Camera.main finds the camera by this tag; the ball's finish flight and the host's tap
		// and screen commands go through it.
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<GameController>();
		cam.AddComponent<GameRules>().fanfareClips = new List<AudioClip> { new AudioClip("fanfare", 2) };
		cam.AddComponent<HUD>();
		cam.AddComponent<RotationControls>();
		CloudBackground clouds = Make("Clouds", cam, new Vector3(0, -40, 20)).AddComponent<CloudBackground>();
		clouds.speed = 0.5f;
		clouds.startPosition = new Vector3(0, -40, 20);
		clouds.menuPosition = new Vector3(0, 0, 20);
		clouds.finalPosition = new Vector3(0, 40, 20);
		Mesh("Cloud0", clouds.gameObject, new Vector3(-12, 0, 0), new Vector3(16, 8, 1), "cloud");
		Mesh("Cloud1", clouds.gameObject, new Vector3(12, 0, 0), new Vector3(16, 8, 1), "cloud");
		Mesh("DangerCloudL", cam, new Vector3(-36, 0, 30), new Vector3(20, 40, 1), "danger_cloud");
		Mesh("DangerCloudR", cam, new Vector3(36, 0, 30), new Vector3(20, 40, 1), "danger_cloud");
		Effect("MovingStars", cam, false);
		Effect("StarSparkleEmitter", cam, false);
		Effect("ConfettiEmitter", cam, true);
	}

	// The cut scenes are entered through the worm hole, which leaves their camera where the level's camera
	// was (looking down from above): they are laid out for that view.

	// CutSceneEpisode1End .. CutSceneEpisode6End
	public static void BuildGalaxyEnd(string name) {
		// "CutSceneEpisode3End" gives 3; a name without a number makes int.Parse throw.
		int galaxy = int.Parse(name.Replace("CutSceneEpisode", string.Empty).Replace("End", string.Empty));
		string galaxyName = "Galaxy " + galaxy;
		GameObject levelList = GameObject.Find("LevelList");
		// Episode names are looked up zero-based, so galaxy 3 asks for index 2. Without a
		// LevelList object, or with an empty name, the title stays "Galaxy 3".
		if (levelList && !string.IsNullOrEmpty(levelList.GetComponent<LevelList>().GetEpisodeName(galaxy - 1))) {
			galaxyName = levelList.GetComponent<LevelList>().GetEpisodeName(galaxy - 1);
		}
		Mesh("GalaxyCompleteBall", null, Vector3.zero, new Vector3(4, 4, 4), "ball").AddComponent<GalaxyCompleteBall>();

		// Placed and turned like the level's camera, matching the view the worm hole leaves.
		GameObject cam = CutSceneCamera(new Vector3(0, 50, 0));
		GalaxyCompleteHUD hud = cam.AddComponent<GalaxyCompleteHUD>();
		hud.titleText = "Galaxy Complete";
		hud.endText = "Tap to continue";
		hud.socialGalaxyID = galaxyName;
	}

	// CutScene_Finale3d: the camera pans along the relief (lying below it)
	public static void BuildFinale() {
		GameObject relief = Mesh("Relief", null, Vector3.zero, new Vector3(200, 1, 40), "relief");
		AudioSource song = relief.AddComponent<AudioSource>();
		song.clip = new AudioClip("finale_song", 120);
		song.Play();
		List<GameObject> camPositions = new List<GameObject>();
		for (int i = 0; i < 4; i++) {
			// Four stops at x -60, -20, 20 and 60, 50 above the relief, which spans x -100 to 100.
			camPositions.Add(Make("CamPos" + i, null, new Vector3(-60 + 40 * i, 50, 0)));
		}

		GameObject cam = CutSceneCamera(camPositions[0].transform.position);
		cam.AddComponent<CutSceneRelief>().camPosList = camPositions;
	}

	// Helpers

	static GameObject Make(string name, GameObject parent, Vector3 localPosition) {
		GameObject go = new GameObject(name);
		if (parent) {
			// The parent is set before the local position, since setting a parent keeps the world
			// position. Done the other way round, the offset would be kept as a world position.
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Mesh(string name, GameObject parent, Vector3 localPosition, Vector3 scale, string material) {
		GameObject go = Make(name, parent, localPosition);
		go.transform.localScale = scale;
		go.AddComponent<MeshRenderer>().material = new Material(material);
		return go;
	}

	static GameObject MakeWall(string name, GameObject parent, Vector3 localPosition, StarVisual.starMode mode, GameObject visual, GameObject hitEffect) {
		// A 2 by 2 by 2 wall centred at y 1 stands on the ground's top at y 0.
		GameObject go = Mesh(name, parent, localPosition, new Vector3(2, 2, 2), "wall");
		// Ball.LayerTarget is in the ball's raycast mask, so a wall below the ball counts as off
		// the level and the ball is put back. Within the ball's short pause after a hit, only
		// objects on this layer still register as hits.
		go.layer = Ball.LayerTarget;
		go.AddComponent<BoxCollider>();
		Wall wall = go.AddComponent<Wall>();
		wall.starMode = mode;
		wall.visualPref = visual;
		wall.wallHitEffect = hitEffect;
		return go;
	}

	// A particle effect prefab
	static GameObject Effect(string name) {
		GameObject go = Make(name, null, Vector3.zero);
		go.AddComponent<ParticleEmitter>();
		go.AddComponent<ParticleRenderer>();
		return Player.Asset(go);
	}

	// A particle effect under the camera, hidden until the level complete menu shows it
	static void Effect(string name, GameObject parent, bool emitter) {
		// The camera looks along its local +z, so these effects sit 20 units in front of it.
		GameObject go = Make(name, parent, new Vector3(0, 0, 20));
		if (emitter) {
			go.AddComponent<ParticleEmitter>().emit = false;
		}
		go.AddComponent<ParticleRenderer>().enabled = false;
	}

	static GameObject CutSceneCamera(Vector3 position) {
		GameObject cam = Make("MainCamera", null, position);
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<LCSceneBase>();
		return cam;
	}

	static Texture2D Tex(string name) {
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return texture;
	}
}
