using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh on the title, with its own data folder, and reads what it prints.
public abstract class Scene {
	readonly StringWriter output = new StringWriter();

	protected Scene() {
		Application.persistentDataPath = Directory.CreateTempSubdirectory("golf").FullName;
		Console.SetOut(output);
		Play.Start();
	}

	protected string Output => output.ToString();

	protected static string Do(params string[] commands) {
		return commands.Select(Play.Do).Last();
	}

	protected static GameObject Ball => Engine.objects.Find(o => o.tag == "Ball");
	protected static GameObject[] Row => Play.game.BallZone.Balls;
	protected static int State(GameObject ball) => ball.GetComponent<BallController>().state;

	// A slot from 1 to 8, where a ball of the waiting ball's colour is sure to be, whose colour matches or not.
	protected static int Slot(bool matching) => Array.FindIndex(Row, 1, 8, b => (State(b) == State(Ball)) == matching);

	protected static List<SQLiteDatabase.SQLiteDB.DB_DataPair> Pairs(string score) {
		return new List<SQLiteDatabase.SQLiteDB.DB_DataPair> {
			new SQLiteDatabase.SQLiteDB.DB_DataPair { fieldName = "SCORE", value = score },
			new SQLiteDatabase.SQLiteDB.DB_DataPair { fieldName = "LEVEL", value = "2" }
		};
	}
}
