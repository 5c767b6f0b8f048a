/*
 * Wraps a SQLite database under the app's persistent data path that holds a SCORE table of score,
 * date text and level. Start creates the file and the table if either is missing. GameManager
 * writes a row at game over, and StartManager reads the best score through Refresh. Errors from
 * the SQLite event listener are logged while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteDatabase;

public class DBManager : MonoBehaviour {

	public SQLiteDB db = SQLiteDB.Instance;

	// Use this for initialization
	void Start () 
	{
		db.DBLocation = Application.persistentDataPath;
		db.CreateDatabase("VelvolinGolf.db", false);
		// IF NOT EXISTS lets this run on every start without failing once the table exists.
		string sql = "CREATE TABLE IF NOT EXISTS SCORE (id INTEGER PRIMARY KEY AUTOINCREMENT, SCORE INTEGER, DATE TEXT, LEVEL INTEGER )";
		db.ExecuteScalar(sql);
		Debug.Log("DB Path : " + db.DBLocation);
	}

	void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled or destroyed manager stops receiving
		// error callbacks.
		SQLiteEventListener.onError += OnError;
	}

	void OnDisable()
	{
		SQLiteEventListener.onError -= OnError;
	}

	void OnError(string err)
	{
		Debug.Log("Error : " + err);
	}

	bool CreateDB()
	{
		if(db.Exists)
		{
			return db.ConnectToDefaultDatabase("VelvolinGolf.db", false);
		}

		else
		{
			return db.ConnectToDefaultDatabase("VelvolinGolf.db", true);
		}
	}

	bool CreateTable()
	{
		if(db.Exists)
		{
			DBSchema schema = new DBSchema("Users");
			schema.AddField("id", SQLiteDB.DB_DataType.INTEGER, 0, false, true, true);
			schema.AddField("SCORE", SQLiteDB.DB_DataType.INTEGER,100, false, false, false);
			schema.AddField("DATE", SQLiteDB.DB_DataType.TEXT,100, false, false, false);
			schema.AddField("LEVEL", SQLiteDB.DB_DataType.INTEGER, 100, false, false, false);

			return db.CreateTable(schema);
		}

		return false;
	}

	public void AddRow(string table, List<SQLiteDB.DB_DataPair> dataPairList)
	{
		// Logs only when the returned value is positive; a zero result is silent.
		int returnValue = db.Insert(table, dataPairList);

		if(returnValue > 0)
		{
			Debug.Log("Record Inserted!");
		}
	}

	// 정렬 후 highest 받아옴
	public string Refresh(string table)
	{
		string highestScore = string.Empty;
		// 테이블의 모든 값 불러오기
		DBReader reader = db.GetAllData(table);	// Score Table
		List<string> score = new List<string>();

		// 스코어만 뽑아오기
		while (reader != null && reader.Read())
		{
			score.Add(reader.GetStringValue("SCORE"));
			Debug.Log("스코어 : " + reader.GetStringValue("SCORE"));
		}
		// 뽑아온 스코어 정렬
		if(score.Count>0) {
			// Sorts descending by numeric value, so "30", "250" and "100" become "250", "100" and
			// "30"; plain string order would put "30" first.
			score.Sort(delegate(string a, string b) {
				if(int.Parse(a) < int.Parse(b))
					return 1;
				else if(int.Parse(a) > int.Parse(b))
					return -1;
				return 0;
			});
			// Highest socore
			highestScore = score[0];
		}
		// When no rows were read, including the case of a null reader, the result is "0" rather
		// than an empty string.
		if(highestScore.Length<=0) {
			highestScore = "0";
		}
		return highestScore;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
