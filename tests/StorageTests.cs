/*
 * Starting the program creates the database file with an empty SCORE table, Refresh gives "0" both
 * for an empty table and for a missing one, printing an error only for the latter, and a club
 * swing ends with its head solid again.
 */
using System;
using System.IO;
using SQLiteDatabase;
using UnityEngine;
using Xunit;

public class StorageTests : Scene {

	[Fact]
	public void StartMakesTheDatabaseWithTheScoreTable() {
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "VelvolinGolf.db")));
		Assert.Equal(0L, SQLiteDB.Instance.ExecuteScalar("SELECT COUNT(*) FROM SCORE"));
	}

	[Fact]
	public void RefreshGivesZeroWithoutScoresAndReportsAMissingTable() {
		Assert.Equal("0", Play.title.DM.Refresh("SCORE"));
		Assert.DoesNotContain("Error : ", Output);
		Assert.Equal("0", Play.title.DM.Refresh("NOSUCH"));
		Assert.Contains("Error : SQLite Error 1: 'no such table: NOSUCH'", Output);
	}

	[Fact]
	public void TheClubTurnsBackSwingsDownAndComesToRest() {
		Do("easy");
		GolfClubController club = Play.game.GolfClub.GetComponent<GolfClubController>();
		BoxCollider2D head = club.transform.FindChild("Club").GetComponent<BoxCollider2D>();
		head.isTrigger = true;
		club.speed = 1;
		club.chk = club.isFirst = true;
		float back = 0;
		bool passedZero = false;
		// The 90-frame cap stops a swing that never finishes; the loop ends once chk clears.
		for(int i = 0; i < 90 && club.chk; i++) {
			Play.Frame();
			float angle = club.transform.eulerAngles.z;
			// Euler angles wrap, so angles below 180 are the backswing and any above 180 mean the
			// club swung down past zero.
			back = angle < 180 ? Math.Max(back, angle) : back;
			passedZero |= angle > 180;
		}
		Assert.InRange(back, 10f, 10.5f);
		Assert.True(passedZero);
		Assert.False(club.chk);
		Assert.False(head.isTrigger);
	}
}
