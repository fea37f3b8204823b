// Stand-in for the Skillz SDK (a game server and cash-play service, not rebuilt): a match begins at
// once, its rules come from $SKILLZ_MATCH_RULES (such as "time=2,trashes=3"), and scores print.
// There is no paid play here: only a test's own call makes a cash match.
using System;
using System.Collections;

namespace SkillzSDK
{
	public class Match
	{
		public bool IsCash { get; internal set; }
	}
}

public interface SkillzMatchDelegate
{
	void OnMatchWillBegin(SkillzSDK.Match matchInfo);
	void OnSkillzWillExit();
}

public static class SkillzCrossPlatform
{
	static SkillzMatchDelegate matchDelegate;
	static bool inProgress;
	static System.Random matchRandom = new System.Random();

	/// <summary>For tests only: the next match launched is a cash match.</summary>
	public static bool NextMatchIsCashForTests { get; set; }

	public static void LaunchSkillz(SkillzMatchDelegate skillzDelegate)
	{
		matchDelegate = skillzDelegate;
		inProgress = true;
		matchRandom = new System.Random(Environment.TickCount);
		var match = new SkillzSDK.Match { IsCash = NextMatchIsCashForTests };
		NextMatchIsCashForTests = false;
		Console.WriteLine("Skillz: match begins" + (match.IsCash ? " (cash)" : ""));
		skillzDelegate.OnMatchWillBegin(match);
	}

	public static bool IsMatchInProgress() => inProgress;

	public static Hashtable GetMatchRules()
	{
		var rules = new Hashtable();
		foreach (var pair in (Environment.GetEnvironmentVariable("SKILLZ_MATCH_RULES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			var parts = pair.Split('=', 2);
			rules[parts[0].Trim()] = parts.Length > 1 ? parts[1].Trim() : "";
		}
		return rules;
	}

	public static void UpdatePlayersCurrentScore(int score) => Console.WriteLine("Skillz: current score " + score);

	public static void ReportFinalScore(int score)
	{
		Console.WriteLine("Skillz: final score " + score);
		inProgress = false;
		matchDelegate?.OnSkillzWillExit();
	}

	public static class Random
	{
		public static int Range(int min, int max) => max <= min ? min : matchRandom.Next(min, max);
	}
}
