/*
 * Swings the club once GameManager sets speed, chk and isFirst. It rotates back to speed*10
 * degrees, then swings forward three times as fast until the angle wraps into 340-speed*10 through
 * 360-speed*10, and then stops with the Club collider solid again.
 */
using UnityEngine;

public class GolfClubController : MonoBehaviour {

	public float speed;
	public bool chk = false;
	public bool isFirst = false;
	
	private Transform transform;
	
	// Use this for initialization
	void Start () {
		transform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {	
		if(chk) {
			
			// 시작 공을 쳤을 때
			if(isFirst) {
				transform.Rotate(new Vector3(0, 0, speed*15 * Time.deltaTime), Space.World);
				if(transform.eulerAngles.z >= (speed*10)) {
					isFirst = false;
				}
			} else if(!isFirst) {
				
				// With speed 1.5, the backswing stops at 15 degrees and the forward swing stops
				// between 325 and 345.
				transform.Rotate(new Vector3(0, 0, -15*speed*3 * Time.deltaTime), Space.World);
				
				if(transform.eulerAngles.z <= (360 - speed*10))
				{
					if(transform.eulerAngles.z >= (340 - speed*10))
					{
						chk = false;
						transform.FindChild("Club").GetComponent<BoxCollider2D>().isTrigger = false;
					}
				}
			}
		} else if(!chk) {
			transform.eulerAngles = Vector3.zero;
		}
	}
	
	void OnCollisionEnter2D(Collision2D col) {
		if(col.transform.tag == "Ball") {
			transform.FindChild("Club").GetComponent<BoxCollider2D>().isTrigger = true;
		}
	}
}
