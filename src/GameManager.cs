/*
 * Runs one round. A 60-second timer counts down, a touch or click released on the slider starts a
 * club swing, each hit ball is spawned, and score, combo and bonus time are kept. When time runs
 * out, the game-over panel is shown and the score is stored. BallController calls objInstantiate
 * and setScore as balls are hit, missed or lost, and getRandomState draws colors from
 * BallZoneController's target balls. Start must capture the club and spawn positions before the
 * first objInstantiate, because every tilt is applied relative to them.
 */
using UnityEngine;
using SQLiteDatabase;

public class GameManager : MonoBehaviour {

	// 게임 점수
	public int Score = 0;
	public float time = 60.0f;
	public int COMBO = 0;
	/// <summary>
	/// Set in Awake from StartManager.STATE, so SliderHandler can read it in its own Start.
	/// </summary>
	public bool isEasyMode = true;

	public Sprite[] sprite = new Sprite[5];	// 공의 종류 
	public UILabel label_score;
	public UILabel label_timer;
	public GameObject Parent;
	public BallZoneController BallZone;
	public GameObject GolfClub;
	public GameObject InstantiateZone;
	public GameObject Ball;
	public GameObject UpperEdge;
	public GameObject Label_5UP;
	public GameObject Label_5DOWN;
	public GameObject Label_COMBO;
	public GameObject GameoverObj;
	public UISlider slider;
	public UISlider Timer;
	public bool isPlaying;
	public UIButton Button_Re;
	public UIButton Button_Over;
	public Camera camera;
	public AudioSource BallSound1;
	public AudioSource BallSound2;
	public GameObject PauseView;

	private GameObject scoreLabel;
	private GameObject comboLabel;
	private Vector3 v3_ball;
	private Vector3 v3_putter;
	/// <summary>
	/// Set by GameOver; it stops further scoring and starts the score count-up in LateUpdate.
	/// </summary>
	private bool isGameOver = false;
	private Transform ballTrans;
	/// <summary>
	/// Score shown on the game-over panel, counted up toward Score.
	/// </summary>
	private int i_score = 0;
	/// <summary>
	/// Name of the collider under the pointer when the press began; a swing starts only if this is
	/// "Slider" at release.
	/// </summary>
	private string objName = string.Empty;
	/// <summary>
	/// GameOver runs every frame once time is out, so this flag limits it to one database row.
	/// </summary>
	private bool insertScore = true;

	void Awake() {
		isEasyMode = StartManager.STATE == StartManager.EASY;
	}

	// Use this for initialization
	void Start () {
		COMBO = 0;
		Score = 0;
		time = 60;
		Time.timeScale = 1;
		// Base positions captured once, so objInstantiate offsets never accumulate across shots.
		v3_ball = InstantiateZone.transform.localPosition;
		v3_putter = GolfClub.transform.localPosition;
		objInstantiate();
	}
	
	// Update is called once per frame
	void Update () {
		BackKey();
		if(time > 0) {
			time -= Time.deltaTime;
			// Normalized against the 60-second maximum.
			Timer.value = time/60f;

			if(Time.timeScale >= 1) {	// 일시정지 중에는 터치 이벤트를 받지 않음
				if(Input.touchCount > 0) {
					GetTouch();
				} else if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0)) {
					GetClick();
				}
			}


			label_timer.text = Mathf.FloorToInt(time) + " sec";
			if(scoreLabel != null) {
				// The score popup is removed once it climbs to this local y.
				if(scoreLabel.transform.localPosition.y >= 1220) {
					Destroy(scoreLabel);
				}
			}
			if(comboLabel != null) {
				comboLabel.transform.Translate(new Vector2(0, 0.2f*Time.deltaTime));
				// The combo label drifts upward and is removed at local y -350.
				if(comboLabel.transform.localPosition.y >= -350) {
					Destroy(comboLabel);
				}
			}
		} else if(time <= 0) {
			time = 0;
			Timer.value = 0;
			label_timer.text = "0 sec";
			GameOver();
		}
	}

	// Called from Update, which also runs while paused (fixed steps stop at timeScale 0).
	public void BackKey() {
		if (Application.platform == RuntimePlatform.Android) {
			if( Input.GetKeyUp(KeyCode.Escape) ) {
				if(!PauseView.activeSelf) {
					Pause();
				} else if(PauseView.activeSelf) {
					Play();
				}
			}
		}
	}

	// 터치 이벤트
	// 슬라이더에서 터치가 끝나면 슬라이더 값으로 골프채의 속도를 정하고 스윙을 시작한다
	void GetTouch() {
		Vector2 touchPos =  Input.GetTouch(0).position;
		Vector3 v3 = new Vector3(touchPos.x, touchPos.y, 0);
		Ray ray = Camera.main.ScreenPointToRay(v3);

		RaycastHit hit;
		// Only the press phase records the touched collider; the release is checked even when the
		// ray hits nothing.
		if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
			if(Input.GetTouch(0).phase == TouchPhase.Began) {
				objName = hit.collider.name;	// 터치를 시작한 지점의 객체 이름 가져옴	
				Debug.Log(objName);
			}
		}
		if(Input.GetTouch(0).phase == TouchPhase.Ended && objName.Equals("Slider")) {
			if(objName.Equals("Slide")) {
				Debug.Log("END");
			} else {
				Debug.Log("WHAT  " + objName);
			}
			// A slider value from 0 to 1 becomes a club speed from 0 to 2; chk starts the swing
			// and isFirst begins it with the backswing.
			GolfClub.GetComponent<GolfClubController>().speed = slider.value*2f;
			GolfClub.GetComponent<GolfClubController>().chk = true;
			GolfClub.GetComponent<GolfClubController>().isFirst = true;
			// Reset so the next shot needs a fresh press and starts from an empty gauge.
			slider.value = 0;
			objName = string.Empty;
		}
	}

	/// <summary>
	/// Mouse counterpart of GetTouch, used only when no touch is active.
	/// </summary>
	void GetClick() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
			if(Input.GetMouseButtonDown(0)) {
				objName = hit.collider.name;	// 터치를 시작한 지점의 객체 이름 가져옴	
			}
		}
		if(Input.GetMouseButtonUp(0) &&  objName.Equals("Slider")) {
			GolfClub.GetComponent<GolfClubController>().speed = slider.value*2f;
			GolfClub.GetComponent<GolfClubController>().chk = true;
			GolfClub.GetComponent<GolfClubController>().isFirst = true;
			slider.value = 0;
			objName = string.Empty;
		}
	}

	public void objInstantiate() {
		isPlaying = true;
		int random = -1;
		
		if(StartManager.STATE != StartManager.EASY) {
			// Outside Easy mode, an integer tilt from -4 to 3 degrees is applied to the ground
			// edge.
			random = Random.Range(-4,4);
			// 지면의 각도를 조정해준다
			UpperEdge.transform.eulerAngles = new Vector3(0, 0, random);
			Vector3 v3 = v3_putter;
			// 각도에 맞는 골프채의 Y값 주정
			if(random < 0) {
				// Club and spawn point move by the tilt squared, down for negative tilts and up
				// otherwise: a tilt of -3 lowers both by 9, and a tilt of 2 raises them by 4.
				v3.y -= (random*random);
			} else {
				v3.y += (random*random);
			}
			GolfClub.transform.localPosition = v3;

			v3 = v3_ball;
			if(random < 0) {
				v3.y -= (random*random);
			} else {
				v3.y += (random*random);
			}
			InstantiateZone.transform.localPosition = v3;
		}

		GameObject go = Instantiate(Ball, InstantiateZone.transform.position, InstantiateZone.transform.rotation) as GameObject;
		go.transform.tag = "Ball";	
		// Parented beside the spawn zone so it shares that local space.
		go.transform.parent = InstantiateZone.transform.parent;			// Parent의 자식으로 ball을 생성

		go.transform.localScale = InstantiateZone.transform.localScale;
		random = getRandomState();
		go.GetComponent<UISprite>().spriteName = sprite[random].name;	// 이미지 설정
		go.GetComponent<BallController>().state = random;				// 받아온 state값으로 세팅
		go.GetComponent<CircleCollider2D>().sharedMaterial = null;
	}


	public int getRandomState() {
		int random = -1;
		bool isRandom = false;
		// Redraws until the color appears in Balls[1] through Balls[8], so a target of that color
		// exists in that range.
		while(!isRandom) {
			random = Random.Range(0, 5);
			for(int i=1; i<=8; i++) {
				if(BallZone.Balls[i].GetComponent<BallController>().state == random) {
					isRandom = true;
				}
			}
		}
		return random;
	}

	// 일반 스코어 : 100*난이도 + combo(50)
	// 연산해서 게임 스코어 셋팅 
	public void setScore(bool isScored, Vector2 position) {
		if(isScored && !isGameOver) {
			BallSound1.Play();
			// Adds 100 per difficulty level plus 50 per prior combo: in Normal (2) with COMBO 3, a
			// hit adds 200 + 150 = 350.
			Score = Score + (100*StartManager.STATE) + (50*COMBO);
			label_score.text = "Score - " + Score;
			
			// 점수 올라가는거 표시
			scoreLabel = (GameObject) Instantiate(Label_5UP, transform.position, transform.rotation);
			scoreLabel.transform.parent = transform;
			scoreLabel.transform.localPosition = new Vector3(265, 1160, 0);
			scoreLabel.transform.localScale = Vector3.one;
			
			// Combo가 붙을때마다 Comb 문구 띄움
			if(COMBO > 0) {
				comboLabel = (GameObject) Instantiate(Label_COMBO, transform.position, transform.rotation);
				comboLabel.transform.parent = transform;
				comboLabel.transform.localPosition = new Vector3(position.x, position.y, 1);
				comboLabel.transform.localScale = new Vector3(0.9f, 1, 1);
				comboLabel.GetComponent<UILabel>().text = COMBO + " COMBO";
			}

			// Each hit adds 5 seconds, capped at 60: at 57 seconds the timer becomes 60.
			if(time+5 < 60) {
				time = time+5;
				label_timer.text = Mathf.FloorToInt(time) + " sec";
			} else if(time+5 >= 60){
				time = 60;
				label_timer.text = "60 sec";
				Timer.value = 1f;
			}

			
			// Incremented after scoring, so the first hit in a streak earns no combo bonus.
			COMBO++;
		} else if(!isScored) {
			BallSound2.Play();
			// Any miss ends the streak.
			COMBO = 0;
		}
	}

	// Game Over 켜지면 Game을 정지 시키고 data를 DB에 insert
	public void GameOver() {
		GameoverObj.SetActive(true);
		isGameOver = true;

		if(insertScore) {
			// Values are concatenated into the SQL, with DATE as the current local time in its
			// default string form.
			string sql = "INSERT INTO SCORE(SCORE, DATE, LEVEL) VALUES(" + Score + ",'" + System.DateTime.Now + "'," + StartManager.STATE + ")";
			GetComponent<DBManager>().db.Insert(sql);
			insertScore = false;
		}
	}
	
	// GameOver Panel의 다시하기 눌렀을 때
	public void onClickReGame() {
		// Scene 1 is the game scene StartManager loads; scene 0 is where the menu buttons return.
		Application.LoadLevel(1);
	}

	public void onClickGameOver() {
		// Restored because Pause or LateUpdate may have left it at 0, and it would carry into the
		// loaded scene.
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}

	public void Pause() {
		Time.timeScale = 0;
		PauseView.SetActive(true);
	}

	public void Play() {
		Time.timeScale = 1;
		PauseView.SetActive(false);
	}

	public void Menu() {
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}


	public void VelvolinMall() {
		Application.OpenURL("http://www.golfshop.example/");
	}


	// 모널 다이얼로그가 떴을 땐 숫자 증가처리가 끝나게 함
	void LateUpdate() {
		if(isGameOver) {
			if(i_score < Score) {
				// int 값으로 더해주면 0이 증가 하니까 time변수를 써줘야 한다 (0~1사이의 값이 deltatime)
				i_score += (int)(Time.deltaTime*Score);
				GameoverObj.transform.FindChild("Score").GetComponent<UILabel>().text = "Score\n" + i_score;
			} else if(i_score >= Score){
				GameoverObj.transform.FindChild("Score").GetComponent<UILabel>().text = "Score\n" + Score;
				// Freezes the game once the full score is shown.
				Time.timeScale = 0;
			}
		}
	}
}
