/*
 * Plays the golf game through Play's typed commands, as a player would, and checks the screen text
 * that Do returns after its last command, the lines gathered in Output, the fields of Play.game
 * and Play.title, and the SCORE table. Contacts come only from the commands hit, wall, ground,
 * club, hole, out and fall, so each test fixes what the ball meets. Times follow Play's 30 frames
 * a second, so "wait 62" runs past the 60-second round.
 */
using System;
using System.Linq;
using SQLiteDatabase;
using UnityEngine;
using Xunit;

public class GameTests : Scene {
	static GameManager Game => Play.game;

	[Fact]
	public void AModeButtonSetsTheModeAndLoadsTheGame() {
		Do("normal");
		Assert.Equal(StartManager.NORMAL, StartManager.STATE);
		Assert.Equal(1, Engine.level);
		Assert.Contains("sound: Audio", Output);
		// The title's objects are gone once the game scene loads.
		Assert.DoesNotContain(Engine.objects, o => o.GetComponent<StartManager>() != null);
	}

	[Fact]
	public void BestScoreShowsTheHighestAndMainGoesBack() {
		Play.title.DM.AddRow("SCORE", Pairs("900"));
		Play.title.DM.AddRow("SCORE", Pairs("1200"));
		Assert.StartsWith("title [Score] Score 1200", Do("best"));
		Assert.StartsWith("title [Buttons]", Do("main"));
	}

	[Fact]
	public void BackOpensTheExitDialogWhoseButtonsCloseItOrLeave() {
		Assert.StartsWith("title [Exit]", Do("back"));
		Assert.StartsWith("title [Buttons]", Do("back"));
		// The shop and yes buttons sit in the exit dialog, so back opens it first.
		Assert.StartsWith("title [Buttons]", Do("back", "shop"));
		Assert.Contains("open: http://www.golfshop.example/", Output);
		Do("back", "yes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void BackOnTheBestScorePanelReturnsToTheMenu() {
		Assert.StartsWith("title [Buttons]", Do("best", "back"));
	}

	[Fact]
	public void TheBarMovesByItselfInNormalButNotInEasy() {
		Do("normal", "wait 1");
		Assert.InRange(Game.slider.value, 0.1f, 1f);
		Do("pause", "menu", "easy", "wait 1");
		Assert.Equal(0f, Game.slider.value);
	}

	[Fact]
	public void TheRoundCountsDownFromSixtySeconds() {
		// "wait 15" is 450 frames of 1/30 s; 15 of the 60 seconds gone leaves 45, so the Timer bar
		// reads 45/60 = 0.75.
		Assert.Contains("| 44 sec |", Do("normal", "wait 15"));
		Assert.Equal(0.75f, Game.Timer.value, 2);
	}

	[Fact]
	public void ATouchOnTheBarSwingsTheClubAtTwiceTheBarValue() {
		Do("easy", "drag 0.5", "tap");
		GolfClubController club = Game.GolfClub.GetComponent<GolfClubController>();
		// Half a bar gives speed 2 x 0.5 = 1.
		Assert.Equal(1f, club.speed, 3);
		Assert.True(club.chk);
		Assert.Equal(0f, Game.slider.value);
	}

	[Fact]
	public void ATouchThatBeginsOffTheBarDoesNotSwing() {
		Do("easy", "drag 0.5", "tap 0 0");
		Assert.False(Game.GolfClub.GetComponent<GolfClubController>().chk);
		Assert.Equal(0.5f, Game.slider.value);
	}

	[Fact]
	public void TheDownswingPuttsTheWaitingBall() {
		Do("easy", "drag 0.5", "tap", "wait 1");
		Rigidbody2D body = Ball.GetComponent<Rigidbody2D>();
		Assert.Contains("sound: GolfClub", Output);
		// At speed 1 the ball leaves at (-1.7, 0.765); at speed 2, further down, x doubles to
		// -3.4.
		Assert.Equal(-1.7f, body.velocity.x, 3);
		Assert.Equal(0.765f, body.velocity.y, 3);
		Assert.False(body.isKinematic);
		Assert.False(Ball.GetComponent<CircleCollider2D>().isTrigger);
	}

	[Fact]
	public void TheRowHoldsElevenBalls144Apart() {
		Do("normal");
		// Slot i sits at local x = 144 i, so slot 10 is at 1440; each state lies in 0..4, one per
		// sprite.
		Assert.Equal(Enumerable.Range(0, 11).Select(i => i * 144f), Row.Select(b => b.transform.localPosition.x));
		Assert.All(Row, b => Assert.InRange(State(b), 0, 4));
	}

	[Fact]
	public void AMatchClosesTheGapAndRefillsSlotTen() {
		Do("normal");
		GameObject next = Row[5];
		Hit(4);
		Assert.Same(next, Row[4]);
		// The slot-5 ball moves into slot 4, at 4 x 144 = 576.
		Assert.Equal(4 * 144f, next.transform.localPosition.x);
		Assert.Equal(1440f, Row[10].transform.localPosition.x);
	}

	[Fact]
	public void InHardTheRowDriftsAndClosesPositionsOnlyAfterAMatch() {
		Do("hard");
		GameObject first = Row[0], second = Row[1];
		float x = second.transform.localPosition.x;
		Do("wait 2.5");
		Assert.True(first == null);
		Assert.Same(second, Row[0]);
		// In 2.5 s the row drifts about 160 left, which is 64 units a second.
		Assert.InRange(second.transform.localPosition.x, x - 161, x - 159);
		GameObject next = Row[5];
		x = next.transform.localPosition.x;
		Hit(4);
		Assert.InRange(next.transform.localPosition.x, x - 147, x - 144);
	}

	[Fact]
	public void AMatchScoresByLevelAndComboAndAddsFiveSecondsUpToSixty() {
		Do("normal");
		Hit(3);
		Assert.Equal(200, Game.Score);
		Assert.InRange(Game.time, 59.9f, 60f);
		Assert.Contains("sound: MatchSound", Output);
		Do("wait 10");
		string screen = Hit(3);
		// Normal scores 200 a match, and the second match adds a combo bonus of 50: 200 + 200 + 50
		// = 450.
		Assert.Equal(200 + 200 + 50, Game.Score);
		// The +5 s is capped at 60; "wait 10" leaves 50, and the next match brings it to 55.
		Assert.InRange(Game.time, 54.8f, 55f);
		Assert.Contains("Score - 450 | 54 sec | +5 | 1 COMBO", screen);
	}

	[Fact]
	public void AnotherColourLosesTheBallAndTheCombo() {
		Do("normal");
		Hit(3);
		GameObject ball = Ball;
		GameObject target = Row[6];
		Hit(6, false);
		Assert.True(ball == null && target != null);
		Assert.Equal(0, Game.COMBO);
		Assert.Contains("sound: MissSound", Output);
		// The new ball takes a colour found in slots 1 to 8 of the row.
		Assert.Contains(State(Ball), Row.Skip(1).Take(8).Select(State));
	}

	[Fact]
	public void AFallOrTheClubLosesTheComboButTheDestroyZoneKeepsIt() {
		Do("normal");
		Hit(3);
		// Each contact is paired with the combo left after it: out keeps 1, fall drops it to 0, a
		// match rebuilds 1, and club drops it to 0.
		foreach((string miss, int combo) in new[] { ("out", 1), ("fall", 0), ("hit", 1), ("club", 0) }) {
			GameObject ball = Ball;
			if(miss == "hit") Hit(5); else Do(miss);
			Assert.True(ball == null && Ball != null, miss);
			Assert.Equal(combo, Game.COMBO);
		}
	}

	[Fact]
	public void InEasyTheClubTouchedAgainLeavesTheBallToStrikeAgain() {
		Do("easy", "drag 0.5", "tap", "wait 1", "club");
		GameObject ball = Ball;
		Assert.True(ball.GetComponent<CircleCollider2D>().isTrigger);
		Assert.True(ball.GetComponent<Rigidbody2D>().isKinematic);
		Do("wait 1", "drag 1", "tap", "wait 1");
		Assert.Same(ball, Ball);
		// "drag 1" gives speed 2, so x is twice the first putt's -1.7.
		Assert.Equal(-3.4f, ball.GetComponent<Rigidbody2D>().velocity.x, 3);
	}

	[Fact]
	public void WallsAndGroundTurnTheBallBackAndTheHoleMakesItBouncy() {
		Do("easy", "drag 0.5", "tap", "wait 1", "hole");
		BallController ball = Ball.GetComponent<BallController>();
		Assert.Same(ball.bouncy, Ball.GetComponent<CircleCollider2D>().sharedMaterial);
		Do("wall");
		Assert.Null(Ball.GetComponent<CircleCollider2D>().sharedMaterial);
		Assert.Equal(1.7f, Ball.GetComponent<Rigidbody2D>().velocity.x, 3);
		Do("ground");
		Assert.Equal(-1.7f, Ball.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.Equal(-1f, Ball.GetComponent<Rigidbody2D>().velocity.y);
	}

	[Fact]
	public void InNormalEachBallTiltsTheGroundAndMovesClubAndTee() {
		Do("normal");
		float z = Game.UpperEdge.transform.eulerAngles.z;
		int angle = (int)Math.Round(z > 180 ? z - 360 : z);
		Assert.InRange(angle, -4, 3);
		// The club and tee move by the signed square of the tilt, so a tilt of -3 moves both 9
		// down.
		Assert.Equal(-380f + Math.Sign(angle) * angle * angle, Game.GolfClub.transform.localPosition.y);
		Assert.Equal(-400f + Math.Sign(angle) * angle * angle, Game.InstantiateZone.transform.localPosition.y);
		Do("pause", "menu", "easy");
		Assert.Equal(-380f, Game.GolfClub.transform.localPosition.y);
	}

	[Fact]
	public void AtTimeOutTheScoreIsStoredOnceAndCountedUp() {
		Do("hard");
		Hit(3);
		Do("wait 62");
		Assert.StartsWith("game [GameoverObj] Score - 300 | 0 sec | Score 300 |", Do("wait 2"));
		Assert.Equal(0f, Time.timeScale);
		// Hard scores 300 for one match, and the table keeps it with level 3 in a single row.
		Assert.Equal("300 3", SQLiteDB.Instance.ExecuteScalar("SELECT SCORE || ' ' || LEVEL FROM SCORE"));
		Assert.Equal(1L, SQLiteDB.Instance.ExecuteScalar("SELECT COUNT(*) FROM SCORE"));
	}

	[Fact]
	public void PauseStopsTimeAndTheBackKeyOrPlayResumes() {
		Assert.StartsWith("game [PauseView]", Do("normal", "pause"));
		Assert.Equal(0f, Time.timeScale);
		Assert.StartsWith("game []", Do("back"));
		// The back key toggles the pause panel.
		Assert.StartsWith("game [PauseView]", Do("back"));
		Assert.StartsWith("game []", Do("play", "mall"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("open: http://www.golfshop.example/", Output);
		Assert.StartsWith("title [Buttons]", Do("pause", "menu"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AfterGameOverAgainPlaysANewRoundAndOverGoesToTheTitle() {
		Assert.StartsWith("game [] Score - 0 | 59 sec", Do("easy", "wait 62", "again"));
		Assert.Equal(1f, Time.timeScale);
		Assert.StartsWith("title [Buttons]", Do("wait 62", "over"));
	}
}
