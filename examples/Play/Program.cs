// The start of the golf game: it does the engine's part. It builds the title (0) and game (1) scenes as
// the scenes would, runs 30 frames a second of game time, gives the contacts that the engine's physics
// would, and turns typed commands into touches, button clicks, the back key and contacts.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Play {
	/// <summary>
	/// Game time per Frame, so 30 frames make one second of deltaTime while timeScale is 1.
	/// </summary>
	const float Step = 1f / 30;
	public static StartManager title;
	public static GameManager game;
	/// <summary>
	/// Contact partners from the last game scene that Load built; Frame and Contact send messages
	/// with their transforms or colliders.
	/// </summary>
	static GameObject club, zone, wall, ground, hole;

	public static void Main() {
		Start();
		Console.WriteLine(Screen());
		string line;
		// Stops when a script calls Application.Quit, when input ends, or on a typed "quit".
		while(!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Console.WriteLine(Do(line));
		}
	}

	// Starts afresh on the title, as the phone does.
	public static void Start() {
		// Every root object is destroyed, and Remove takes their children with it, so a repeated
		// Start leaves nothing of the last run; timeScale goes back to 1 because pause and game
		// over leave it at 0.
		Engine.objects.Where(o => o.transform.parent == null).ToList().ForEach(UnityEngine.Object.Destroy);
		Engine.quit = false;
		Time.timeScale = 1;
		// The loader must be set before LoadLevel, because Engine.Load calls it to build the
		// scene.
		Engine.loader = Load;
		Application.LoadLevel(0);
		// One frame runs the new scripts' Start before the first command is read.
		Frame();
	}

	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent?.transform;
		// This is set after the parent, whose setter keeps the world position, so x and y end up
		// relative to the parent: a UI child at (-704, 300) sits at world (-1.1, 0.46875) under
		// the 1/640 scale.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text, float x = 0, float y = 0) {
		UILabel label = Make(name, parent, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static void Load(int level) {
		GameObject ui = new GameObject("UI Root");
		// Children of this root are laid out in units of 1/640 world unit; Raycast and the
		// DestroyZone check compare world positions.
		ui.transform.localScale = new Vector3(1f / 640, 1f / 640, 1);
		if(level == 0) {
			GameObject start = new GameObject("Title");
			title = start.AddComponent<StartManager>();
			title.Buttons = Make("Buttons", ui);
			title.Score = Make("Score", ui);
			title.label_score = Label("label_score", title.Score, "");
			title.Exit = Make("Exit", ui);
			title.DM = start.AddComponent<DBManager>();
			// Only Buttons stays shown, so the first screen reads "title [Buttons]" and only the
			// Buttons commands pass Click.
			title.Score.SetActive(false);
			title.Exit.SetActive(false);
			Make("Audio", null).AddComponent<AudioSource>();
			return;
		}
		GameObject g = Make("GameManager", ui);
		game = g.AddComponent<GameManager>();
		g.AddComponent<DBManager>();
		// Five named sprites, in this order; Screen prints the spriteName of the ball and of each
		// row slot.
		game.sprite = new[] { "red", "yellow", "green", "blue", "purple" }.Select(c => new Sprite { name = c }).ToArray();
		game.label_score = Label("ScoreLabel", ui, "Score - 0", -250, 600);
		game.label_timer = Label("TimeLabel", ui, "60 sec", 250, 600);
		game.Timer = Make("Timer", ui, 0, 560).AddComponent<UISlider>();
		game.Timer.value = 1;
		game.Ball = Make("Ball", null);
		game.Ball.AddComponent<UISprite>();
		game.Ball.AddComponent<BallController>().bouncy = new PhysicsMaterial2D { name = "Bouncy" };
		// A kinematic trigger is how Frame tells which ball is waiting on the tee, and only such a
		// ball is struck by the downswing.
		game.Ball.AddComponent<Rigidbody2D>().isKinematic = true;
		game.Ball.AddComponent<CircleCollider2D>().isTrigger = true;
		game.Label_5UP = Label("Label_5UP", null, "+5").gameObject;
		game.Label_COMBO = Label("Label_COMBO", null, "COMBO").gameObject;
		// These are only templates: Prefab takes them out of Engine.objects, so none of their
		// scripts run, and Ball() and GameObject.Find see them only once Instantiate has copied
		// them.
		new[] { game.Ball, game.Label_5UP, game.Label_COMBO }.ToList().ForEach(Engine.Prefab);

		game.BallZone = Make("BallZone", ui, -560, 300).AddComponent<BallZoneController>();
		game.BallZone.GM = game;
		// The DestroyZone stands 144 units left of BallZone (-704 = -560 - 144), and Frame sends
		// its collision to any row ball whose world x has reached it.
		zone = Make("DestroyZone", ui, -704, 300);
		zone.AddComponent<DestroyZone>().GM = game;
		zone.AddComponent<BoxCollider2D>().isTrigger = true;
		game.GolfClub = Make("GolfClub", ui, 250, -380);
		game.GolfClub.AddComponent<GolfClubController>();
		game.GolfClub.AddComponent<AudioSource>();
		// The club head is a child 60 below GolfClub, so it moves with it; its tag and collider
		// are what the ball's messages carry.
		club = Make("Club", game.GolfClub, 0, -60);
		club.tag = "Player";
		club.AddComponent<BoxCollider2D>();
		game.InstantiateZone = Make("InstantiateZone", ui, 200, -400);
		game.UpperEdge = Make("UpperEdge", ui, 0, -420);
		game.slider = Make("Slider", ui, 0, -560).AddComponent<UISlider>();
		// A tap must land on this collider: 500 x 80 scaled by 1/640 is about 0.78 x 0.125 around
		// the slider's world point (0, -0.875), so "tap 0 0" misses it.
		game.slider.gameObject.AddComponent<BoxCollider>().size = new Vector3(500, 80, 1);
		SliderHandler handler = game.slider.gameObject.AddComponent<SliderHandler>();
		handler.GM = game;
		handler.slider = game.slider;
		game.PauseView = Make("PauseView", ui);
		game.GameoverObj = Make("GameoverObj", ui);
		Label("Score", game.GameoverObj, "Score\n0");
		game.PauseView.SetActive(false);
		game.GameoverObj.SetActive(false);
		game.BallSound1 = Make("MatchSound", ui).AddComponent<AudioSource>();
		game.BallSound2 = Make("MissSound", ui).AddComponent<AudioSource>();
		// Wall and ground need no collider: Contact builds each Collision2D from their transforms,
		// and only the hole's trigger collider is passed itself.
		wall = Make("Wall", ui, -700, 0);
		wall.tag = "Wall";
		ground = Make("Ground", ui, 0, -440);
		ground.tag = "Ground";
		hole = Make("Hole", ui, 500, -420);
		hole.AddComponent<BoxCollider2D>().isTrigger = true;
		GameObject eye = Make("Main Camera", null);
		eye.tag = "MainCamera";
		eye.AddComponent<Camera>();
	}

	// One frame, then the contacts that the engine's physics would give in it.
	public static void Frame() {
		// Read only in the game scene; elsewhere game may be null or left over from an old scene.
		float before = Engine.level == 1 ? game.GolfClub.transform.eulerAngles.z : 0;
		Engine.Frame(Step);
		// Checked again because the frame may have loaded the other scene.
		if(Engine.level != 1) return;
		float after = game.GolfClub.transform.eulerAngles.z;
		// Angles are kept in 0..360, so a swing from 10 to 350 degrees, or from 10 to exactly 0,
		// crosses the tee.
		GameObject ball = Ball();
		// The downswing passes 0 degrees: the club meets the ball waiting on the tee.
		if(before > 0 && before < 180 && (after >= 180 || after == 0) && ball != null && ball.GetComponent<CircleCollider2D>().isTrigger) {
			ball.SendMessage("OnTriggerEnter2D", club.GetComponent<BoxCollider2D>());
		}
		// Row slots can be empty, and destroyed balls compare equal to null, hence the check.
		foreach(GameObject row in game.BallZone.Balls.Where(b => b != null && b.transform.position.x <= zone.transform.position.x)) {
			row.SendMessage("OnCollisionEnter2D", new Collision2D(zone.transform));
		}
	}

	static GameObject Ball() {
		// The first object in the scene tagged Ball; prefabs are out of objects, so only a copy in
		// play is found.
		return Engine.objects.Find(o => o.tag == "Ball");
	}

	// Runs one command, and answers with the screen, or with why the command does not fit.
	public static string Do(string line) {
		// Empty entries are dropped, so extra spaces are harmless and a blank line just shows the
		// screen.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return Screen();
		// Handlers return null when the command ran and a message when it did not fit; only a
		// message replaces the screen.
		return (Engine.level == 0 ? OnTitle(words) : InGame(words)) ?? Screen();
	}

	static string Click(string panel, Action click) {
		// GameObject.Find finds only active objects, so a button on a hidden panel cannot be
		// clicked.
		if(GameObject.Find(panel) == null) return "that button is not shown";
		click();
		Frame();
		return null;
	}

	static string Back() {
		// Input.Clear at the end of the frame resets the key, so one Back is one key release.
		Input.keyUp = KeyCode.Escape;
		Frame();
		return null;
	}

	static string OnTitle(string[] words) {
		switch(words[0]) {
			case "easy": return Click("Buttons", title.EasyMode);
			case "normal": return Click("Buttons", title.NormalMode);
			case "hard": return Click("Buttons", title.HardMode);
			case "best": return Click("Buttons", title.BestScore);
			case "main": return Click("Score", title.ReturnMain);
			case "yes": return Click("Exit", title.ExitYes);
			case "no": return Click("Exit", title.ExitNo);
			case "shop": return Click("Exit", title.ClickURL);
			case "back": return Back();
		}
		return "on the title: easy, normal, hard, best, main, back, yes, no, shop or quit";
	}

	static string InGame(string[] words) {
		// Every argument must parse in the invariant culture ("0.5", not "0,5"); a bad word
		// becomes NaN and refuses the whole command.
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		if(numbers.Any(float.IsNaN)) return "not a number: " + string.Join(" ", words.Skip(1));
		GameObject ball = Ball();
		switch(words[0]) {
			case "drag":
				if(numbers.Length != 1) return "drag takes a value from 0 to 1";
				// The slider clamps, so "drag 2" gives 1.
				game.slider.value = numbers[0];
				break;
			case "tap":
				if(numbers.Length != 0 && numbers.Length != 2) return "tap takes nothing, or the point X Y";
				// Without a point, the touch lands on the slider's own world position, inside its
				// collider.
				Vector2 at = numbers.Length == 2 ? new Vector2(numbers[0], numbers[1]) : (Vector2)game.slider.transform.position;
				Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Began } };
				Frame();
				// Began is seen in the frame above; Ended waits for the frame run at the end of
				// the command.
				Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Ended } };
				break;
			case "wait":
				if(numbers.Length != 1 || numbers[0] < 0) return "wait takes the seconds";
				// Counting from 1 leaves one frame for the end of the command: "wait 1" gives 29 +
				// 1 = 30 frames, and "wait 0" still gives one.
				for(int i = 1; i < Math.Round(numbers[0] / Step); i++) Frame();
				break;
			case "pause": return Click("GameManager", game.Pause);
			case "play": return Click("PauseView", game.Play);
			case "menu": return Click("PauseView", game.Menu);
			case "again": return Click("GameoverObj", game.onClickReGame);
			case "over": return Click("GameoverObj", game.onClickGameOver);
			case "mall": return Click("GameManager", game.VelvolinMall);
			case "back": return Back();
			case "hit": case "wall": case "ground": case "club": case "hole": case "out": case "fall":
				return ball == null ? "no ball in play" : Contact(words[0], numbers, ball);
			default:
				return "in the game: drag V, tap [X Y], wait S, hit N, wall, ground, hole, club, out, fall, pause, play, menu, again, over, mall, back or quit";
		}
		Frame();
		return null;
	}

	// What the ball meets: the engine's physics would send these.
	static string Contact(string what, float[] numbers, GameObject ball) {
		switch(what) {
			case "hit":
				// With no number, slot is -1 and fails before numbers[0] is read; a fraction fails
				// too, since "hit 2.5" gives slot 2, which is not 2.5.
				int slot = numbers.Length == 1 ? (int)numbers[0] : -1;
				if(slot < 0 || slot > 10 || slot != numbers[0] || game.BallZone.Balls[slot] == null) return "hit takes a row slot from 0 to 10";
				// The ball gets the collision as if it had struck the row ball in that slot.
				ball.SendMessage("OnCollisionEnter2D", new Collision2D(game.BallZone.Balls[slot].transform));
				break;
			case "club":
				game.GolfClub.SendMessage("OnCollisionEnter2D", new Collision2D(ball.transform));
				ball.SendMessage("OnCollisionEnter2D", new Collision2D(club.transform));
				break;
			case "wall": case "ground":
				ball.SendMessage("OnCollisionEnter2D", new Collision2D((what == "wall" ? wall : ground).transform));
				break;
			case "hole":
				ball.SendMessage("OnTriggerEnter2D", hole.GetComponent<BoxCollider2D>());
				break;
			case "out":
				// The DestroyZone, not the ball, gets this trigger, carrying the ball's collider.
				zone.SendMessage("OnTriggerEnter2D", ball.GetComponent<CircleCollider2D>());
				break;
			case "fall":
				ball.transform.localPosition = new Vector3(ball.transform.localPosition.x, -1361, 0);
				break;
		}
		// One frame lets the scripts act on the contact before the screen is read.
		Frame();
		return null;
	}

	// The scene, the panels shown, the labels' texts and, in the game, the bar, the club, the ball and the row.
	public static string Screen() {
		string[] panels = Engine.level == 0 ? new[] { "Buttons", "Score", "Exit" } : new[] { "PauseView", "GameoverObj" };
		string shown = string.Join(" ", panels.Where(p => GameObject.Find(p) != null));
		// Only labels of active objects are listed, with line breaks flattened and repeats
		// dropped, so the game-over "Score\n0" reads "Score 0".
		string labels = string.Join(" | ", Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<UILabel>() != null)
			.Select(o => o.GetComponent<UILabel>().text.Replace("\n", " ")).Distinct());
		string screen = (Engine.level == 0 ? "title" : "game") + " [" + shown + "] " + labels;
		if(Engine.level == 0) return screen;
		GameObject ball = Ball();
		// The bar is shown to two places and the club angle in whole degrees, with "-" for a
		// missing ball or an empty row slot.
		return screen + " | bar " + game.slider.value.ToString("0.00", CultureInfo.InvariantCulture)
			+ " | club " + game.GolfClub.transform.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture)
			+ " | ball " + (ball == null ? "-" : ball.GetComponent<UISprite>().spriteName)
			+ " | row " + string.Join(" ", game.BallZone.Balls.Select((b, i) => i + ":" + (b == null ? "-" : b.GetComponent<UISprite>().spriteName)));
	}
}
