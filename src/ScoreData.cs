using UnityEngine;

/// <summary>
/// Holds the id, score and date of one score row, read only.
/// </summary>
public class ScoreData : MonoBehaviour {

	private int id;
	private int score;
	private string date;

	public ScoreData(int id, int score, string date){
		this.id = id;
		this.score = score;
		this.date = date;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public int getId() {
		return id;
	}

	public int getScore() {
		return score;
	}

	public string getDate() {
		return date;
	}
}
