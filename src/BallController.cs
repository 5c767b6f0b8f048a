/*
 * Drives each ball. A ball tagged "Ball" is the one the club hits, and balls tagged "Enemy" sit in
 * the ball zone as targets. When the club's trigger touches the hit ball, the ball turns dynamic
 * and is launched using the club's speed, and walls or ground reverse its horizontal direction.
 * Hitting an Enemy of the same state scores and removes both balls, while other endings count as a
 * miss. Whenever the hit ball is removed here, GameManager.objInstantiate is called to spawn the
 * next one.
 */
using UnityEngine;
using System.Collections;

public class BallController : MonoBehaviour {

	public int seq;	// 셋트 공 안의 순서
	/// <summary>
	/// Index 0 to 4 into GameManager.sprite, set by BallZoneController.Init for targets and by
	/// objInstantiate for the hit ball, and compared on impact.
	/// </summary>
	public int state = -1;	// 5가지 색의 공중 어떤 공인지를 구분
	/// <summary>
	/// Signed horizontal launch speed whose sign flips at each wall or ground contact.
	/// </summary>
	public float speed = 1f;	// put되었을 때만 사용
	public bool chk;

	public PhysicsMaterial2D bouncy;

	public ArrayList SideBall = new ArrayList();

	private Vector3 v3;
	private GolfClubController GolfClub;
	/// <summary>
	/// Static, so every ball shares one club AudioSource, which each Start reassigns.
	/// </summary>
	private static AudioSource audio;

	private GameManager GM;


	// Use this for initialization
	void Start () {
		v3 = transform.localPosition;
		GM = GameObject.Find("GameManager").GetComponent<GameManager>();
		audio = GameObject.Find("GolfClub").GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {
		if(StartManager.STATE == StartManager.HARD && transform.tag == "Enemy") {
			transform.Translate(new Vector3(-0.1f*Time.deltaTime, 0, 0));
			if(transform.localPosition.x <= -71) {
			}
			
		}
		if(transform.tag == "Ball") {
			// A hit ball that falls below this local y counts as a miss and is replaced.
			if(transform.localPosition.y <= -1360) {
				GM.setScore(false, Vector2.zero);
				GM.objInstantiate();
				Destroy(transform.gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		if(col.transform.name == "Hole") {
			GetComponent<CircleCollider2D>().sharedMaterial = bouncy;
		}
		if(col.transform.tag == "Player") {
			audio.Play();
			GM.isPlaying = false;
			col.transform.GetComponent<BoxCollider2D>().isTrigger = true;
			chk = true;
			GetComponent<Rigidbody2D>().isKinematic = false;
			GetComponent<CircleCollider2D>().isTrigger = false;
			GolfClub = col.transform.parent.GetComponent<GolfClubController>();
			// A club speed of 1 gives a speed of -1.7 and a velocity of (-1.7, 0.765), toward
			// negative x and slightly upward.
			speed = -(GolfClub.speed*1.7f);
			GetComponent<Rigidbody2D>().velocity = new Vector2(speed*1.0f, -speed*0.45f);
			
		}
	}

	void OnTriggerStay2D(Collider2D col) {
	}

	void OnCollisionEnter2D(Collision2D col) {
		if(col.transform.tag == "Player") {
			transform.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			// Outside Easy mode, touching the club again is a miss; in Easy mode the ball is reset
			// to a kinematic trigger so the club can strike it again.
			if(StartManager.STATE != StartManager.EASY) {
				Destroy(transform.gameObject);
				GM.setScore(false, Vector2.zero);
				GM.objInstantiate();
			} else if(StartManager.STATE == StartManager.EASY) {
				transform.GetComponent<CircleCollider2D>().isTrigger = true;
				transform.GetComponent<Rigidbody2D>().isKinematic = true;
				transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				transform.Rotate(Vector3.zero);
				chk = false;
			}
			
		}

		if(col.transform.tag == "Wall" || col.transform.tag == "Ground") {
			GetComponent<CircleCollider2D>().sharedMaterial = null;
			// Drops the bouncy material set on entering the Hole, then reflects the horizontal
			// direction with a fixed downward speed of 1.
			speed = -speed;
			transform.GetComponent<Rigidbody2D>().velocity = new Vector2(speed*1.0f, -1f);
		}

		if(transform.tag == "Ball" && col.transform.tag == "Enemy") {
			transform.GetComponent<Rigidbody2D>().isKinematic = true;
			// The next ball is spawned before hit or miss is decided, so both outcomes continue
			// play.
			GM.objInstantiate();
			if(transform.gameObject.GetComponent<BallController>().state == col.transform.gameObject.GetComponent<BallController>().state) {
				col.transform.GetComponent<CircleCollider2D>().isTrigger = true;
				GM.setScore(true, transform.localPosition);
				Destroy(transform.gameObject);
				Destroy(col.transform.gameObject);
				// Lets BallZoneController shift the remaining targets left in Hard mode as well.
				BallZoneController.isNotZeroObject = true;
			} else if(transform.gameObject.GetComponent<BallController>().state != col.transform.gameObject.GetComponent<BallController>().state) {
				GM.setScore(false, Vector2.zero);
				Destroy(transform.gameObject);
			}
		}

		if(transform.tag == "Enemy" && col.transform.tag == "Enemy") {
			SideBall.Add(col.transform.gameObject);
		}

		if(transform.tag == "Enemy" && col.transform.name == "DestroyZone") {
			Destroy(gameObject); 
		}
	}


	void OnCollisionStay2D(Collision2D col) {
		if(transform.tag == "Enemy" && col.transform.tag == "Player") {
			Debug.Log("akhjsdfakfjsdladf");
		}
	}
}
