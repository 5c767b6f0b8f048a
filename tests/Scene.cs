using System;
using System.Collections.Generic;
using System.IO;
using SQLiteDatabase;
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
		string screen = "";
		foreach(string command in commands) screen = Play.Do(command);
		return screen;
	}

	protected static GameObject Ball => Engine.objects.Find(o => o.tag == "Ball");
	protected static GameObject[] Row => Play.game.BallZone.Balls;
	protected static int State(GameObject ball) => ball.GetComponent<BallController>().state;

	// Gives the waiting ball the colour of the row's slot, or another, and puts it at that slot.
	protected static string Hit(int slot, bool matching = true) {
		Ball.GetComponent<BallController>().state = (State(Row[slot]) + (matching ? 0 : 1)) % 5;
		return Play.Do("hit " + slot);
	}

	protected static List<SQLiteDB.DB_DataPair> Pairs(string score) {
		return new List<SQLiteDB.DB_DataPair> {
			new SQLiteDB.DB_DataPair { fieldName = "SCORE", value = score },
			new SQLiteDB.DB_DataPair { fieldName = "LEVEL", value = "2" }
		};
	}
}
