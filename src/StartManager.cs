using UnityEngine;
using SQLiteDatabase;

/**
 * Title Scene에서만 제어하는 Start Class
 */

public class StartManager : MonoBehaviour {

	// Easy Mode
	public static int EASY = 1;
	// Normal Mode : Default.
	public static int NORMAL = 2;
	// Hard Mode
	public static int HARD = 3;
	
	public GameObject Buttons;	// 버튼들 - 게임 시작을 터치한 후 나올 버튼
	public GameObject Score;	// 최고 점수 display object
	public GameObject Exit;		// 종료 다이얼로그
	public UILabel label_score;
	public DBManager DM;		// DB function을 가지고 잇는 객체 

	/// <summary>
	/// A static value read by the game scene: 1 to 3 picks the mode and also multiplies points in
	/// GameManager.setScore. It stays -1 until a mode is chosen.
	/// </summary>
	public static int STATE;	// difficulty state

	private static AudioSource audio_click;

	void Awake() {
		STATE = -1;
	}

	// Use this for initialization
	void Start () {
		// A static clip found by the name "Audio". All button handlers play it.
		audio_click = GameObject.Find("Audio").GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {
			if( Input.GetKeyUp(KeyCode.Escape) ) {
				if(Score.activeSelf) {
					ReturnMain();
				} else if(Exit.activeSelf) {						//종료 확인창에서 백버튼 누르면 나가기
					ExitNo();
				} else if(!Exit.activeSelf) {
					Buttons.SetActive(false);
					Exit.SetActive(true);
				}
			}
		}
	}

	public void EasyMode() {
		ClickSound();
		STATE = EASY;
		Application.LoadLevel(1);	// game scene
	}

	public void NormalMode() {
		ClickSound();
		STATE = NORMAL;
		Application.LoadLevel(1);	// game scene
	}

	public void HardMode() {
		ClickSound();
		STATE = HARD;
		Application.LoadLevel(1);	// game scene
	}

	public void BestScore() {
		ClickSound();
		string highestScore = string.Empty;
		// Needs a DBManager on this same object.
		highestScore = GetComponent<DBManager>().Refresh("SCORE");

		// 버튼 감추고 최고 기록 Display
		label_score.text = "Score\n" + highestScore;
		Buttons.SetActive(false);
		Score.SetActive(true);
	}

	public void ReturnMain() {
		ClickSound();
		Buttons.SetActive(true);
		Score.SetActive(false);
	}

	// 게임 끄기
	public void ExitYes() {
		ClickSound();
		Application.Quit();
	}

	// 게임 끄기 취소
	public void ExitNo() {
		ClickSound();
		Buttons.SetActive(true);
		Exit.SetActive(false);
	}

	// 쇼핑몰 url
	public void ClickURL() {
		ExitNo();
		Application.OpenURL("http://www.golfshop.example/");
	}

	// 클릭 사운드
	void ClickSound() {
		audio_click.Play();
	}
}
