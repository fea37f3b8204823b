/*
 * Tests that a full row or column is cleared, how much it scores, and the streak and two-line
 * bonuses that come from clears on one turn or on turns in a row. Each test starts a game through
 * Run, fixes tray shapes with SetPiece, fills the board directly with Fill, then drags pieces with
 * Place. Score is read only after waits, because clearing and counting run on the frame loop.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClearTests
{
	[Fact]
	public void AFullRowOrColumnIsRemovedForAHundredAndReportedToSkillz()
	{
		using var run = new Run().StartGame();
		run.SetPiece(0, 3, 0);
		run.Place(0, 0, 0);
		run.SetPiece(1, 3, 0);
		// The two placements at columns 0 and 5 together fill row 0. The wait lets the clear and
		// the score report finish before anything is checked.
		var printed = run.Place(1, 0, 5) + run.Do("wait 4");
		Assert.Equal(0, Run.Filled);
		// Fill leaves blocks but adds no score, so 200 is 10 placed cells at ten each plus the 100
		// for the line.
		Assert.Equal(200, Run.Game.iScore);
		Assert.Contains("Skillz: current score", printed);
		Assert.DoesNotContain("POWERBOLT", printed);

		run.SetPiece(2, 3, 1);
		run.Place(2, 0, 3);
		Run.Fill(5, 3, 3);
		Run.Fill(6, 3, 3);
		Run.Fill(7, 3, 3);
		Run.Fill(8, 3, 3);
		run.SetPiece(0, 0, 0);
		// Rows 5 to 8 of column 3 were filled directly, and this single cell at row 9 completes
		// the column.
		run.Place(0, 9, 3);
		run.Do("wait 4");
		Assert.Equal(0, Run.Filled);
		// The 160 added since 200 comes only from the cells placed on this turn and the cleared
		// column.
		Assert.Equal(360, Run.Game.iScore);
	}

	[Fact]
	public void TwoLinesAtOnceGiveThePowerBoltBonus()
	{
		using var run = new Run().StartGame();
		Run.Fill(0, 0, 8);
		Run.Fill(1, 0, 8);
		run.SetPiece(0, 0, 2);
		var printed = run.Place(0, 0, 9) + run.Do("wait 0.5");
		Assert.Contains("image imgTxtPowerBolt(Clone)", run.Do("show"));
		Assert.Contains("image imgBlinkPowerBolt(Clone)", run.Do("show"));
		printed += run.Do("wait 5");
		Assert.Contains("Sound: powerbolt", printed);
		Assert.Contains("POWERBOLT", printed);
		// The two cells score 20. Two lines cleared at once add 400, twice the 200 that two single
		// lines would give.
		Assert.Equal(20 + 200 + 200, Run.Game.iScore);
		Assert.True(Run.Game.bPowerupLastTurn);
	}

	[Fact]
	public void ClearsOnConsecutiveTurnsGrowTheFireStreakUntilATurnWithoutOne()
	{
		using var run = new Run().StartGame();
		for (int row = 0; row < 3; row++) Run.Fill(row, 0, 8);
		var printed = "";
		for (int row = 0; row < 3; row++)
		{
			run.SetPiece(row, 0, 0);
			printed += run.Place(row, row, 9) + run.Do("wait 0.5");
			if (row == 1) Assert.Contains("image imgBlinkFireStreak(Clone)", run.Do("show"));
			printed += run.Do("wait 4");
		}
		// Beyond 30 for three cells and 300 for three lines, 150 and 250 are expected from the
		// streak on the second and third clears.
		Assert.Equal(30 + 300 + 150 + 250, Run.Game.iScore);
		Assert.Equal(2, Run.Game.iFireStreak);
		Assert.Contains("Sound: play fire_streak", printed);

		run.SetPiece(0, 0, 0);
		// A turn that clears nothing ends the streak, which stops its looping sound and resets the
		// count.
		Assert.Contains("Sound: stop fire_streak", run.Place(0, 5, 5) + run.Do("wait 1"));
		Assert.False(Run.Game.bFireStreak);
		Assert.Equal(0, Run.Game.iFireStreak);
		Assert.DoesNotContain("imgBlinkFireStreak", run.Do("show"));
	}
}
