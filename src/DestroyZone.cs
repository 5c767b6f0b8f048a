using UnityEngine;

public class DestroyZone : MonoBehaviour {

	public GameManager GM;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A putted ball leaving through this trigger is replaced without calling setScore, so the
	/// combo is kept.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col) {
		if(col.tag == "Ball") {
			Destroy(col.transform.gameObject);
			GM.objInstantiate();
		}
	}
}
