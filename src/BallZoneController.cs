using UnityEngine;

/// <summary>
/// Holds the row of 11 balls spaced 144 units apart. Slot 10 is the rightmost.
/// </summary>
public class BallZoneController : MonoBehaviour {

	public GameObject[] Balls = new GameObject[11];	
	public GameManager GM;
	public bool isBallNull;
	public static bool isNotZeroObject = false;

	void Awake() {
		for(int i=0; i<Balls.Length; i++) {
			Init(i);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void LateUpdate() {
		// isBallNull은 따로 지워지는 예외 경우 적용
		// 지워진 object의 인덱스를 리턴 받아 해당 index의 중복되는 부분 이후로는 null 처리를 해놨으니
		// null인 곳에 ball 생성 시켜주면 됨
		if(!isBallNull) {
			// 이어지는 공 처리
			for(int i=0; i<Balls.Length; i++) {
				// null인 곳부터 새로 생성 해주는데 이후로 순서대로 재생성 해줌
				if(Balls[i] == null && i < Balls.Length-1) {
					// For each gap, the next ball moves down one index. In hard mode its position
					// only moves left by 144 on the frame after a match; the index shift always
					// happens.
					if(StartManager.STATE != StartManager.HARD) {
						Vector3 v3 = Balls[i+1].transform.localPosition;
						v3.x -= 144;
						Balls[i+1].transform.localPosition = v3;					
					} else if(StartManager.STATE == StartManager.HARD && isNotZeroObject) {
						Vector3 v3 = Balls[i+1].transform.localPosition;
						v3.x -= 144;
						Balls[i+1].transform.localPosition = v3;					
					}
					Balls[i] = Balls[i+1];
					Balls[i+1] = null;
					Balls[i].name = "Ball "+i;
				}
			}
			isNotZeroObject = false;
			// Once the gaps have moved to the end, a new ball fills slot 10.
			if(Balls[10] == null) {
				Init(10);
			}
		}

		
		if(isBallNull) {
			for(int i=0; i<Balls.Length; i++) {
				if(Balls[i] == null) {
					Init(i);
				}
				if(i >= Balls.Length-1) {
					isBallNull = false;
				}
			}
		}
	}

	void Init(int i) {
		int random = Random.Range(0, 5);
		GameObject ball = Instantiate(GM.Ball, transform.position, transform.rotation) as GameObject;
		ball.tag = "Enemy";
		ball.name = "Ball "+i;
		ball.transform.parent = transform;
		// Slots 0 to 9 sit at i*144, so slot 3 is at x=432. Slot 10 is placed 144 right of
		// wherever slot 9 is, so Balls[9] must exist first.
		if(i != 10) {
			ball.transform.localPosition = new Vector2(i*144, 0);
		} else if(i == 10) {
			Vector2 v2 = Balls[i-1].transform.localPosition; 
			v2.x += 144;
			ball.transform.localPosition = v2;
		}
		ball.transform.localScale = Vector3.one;
		ball.GetComponent<UISprite>().spriteName = GM.sprite[random].name;	// ball의 이미지 설정
		// Row balls are frozen, heavy, non-trigger targets so the putted ball collides with them.
		ball.GetComponent<Rigidbody2D>().gravityScale = 0;
		ball.GetComponent<Rigidbody2D>().isKinematic = true;
		ball.GetComponent<Rigidbody2D>().mass = 100;
		ball.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
		ball.GetComponent<CircleCollider2D>().isTrigger = false;
		ball.GetComponent<CircleCollider2D>().sharedMaterial = null;
		ball.GetComponent<BallController>().state = random;
		ball.GetComponent<BallController>().seq = i;
		Balls[i] = ball;
	}
}
