/*
 * Tests that run the score screen end to end through Program.Play and check what it shows, saves
 * and logs. Each test seeds PlayerPrefs as key=value arguments, runs the frame loop for some game
 * seconds, and then reads the panel that BuildScene created. The tests share the engine's static
 * state, so each one starts from cleared prefs and a fresh capture of the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the engine stand-in's state is static, and xunit runs classes side by side.
public class ScoreScreenTests {
	/// <summary>
	/// Collects every line that Engine.Log and Program print during one test, so a test can read
	/// the effects it logged.
	/// </summary>
	readonly StringWriter screen = new();

	/// <summary>
	/// Runs before each test. PlayerPrefs is static, so without DeleteAll a key saved by an earlier
	/// test would still be set here.
	/// </summary>
	public ScoreScreenTests() {
		PlayerPrefs.DeleteAll();
		Console.SetOut(screen);
	}

	/// <summary>
	/// Prepends level index 2, so the panel reads and writes keys starting with Level2_.
	/// </summary>
	static ScorePanelCalculate Play(float seconds, params string[] prefs) {
		Program.Play(prefs.Prepend("currentLevelIndex=2").ToArray(), seconds);
		return Program.scorePanel;
	}

	[Fact]
	public void LoaderOpensTheScoreScene() {
		// Keeps the earlier panel, so the test can show that this run built a new one.
		var previous = Program.scorePanel;
		Program.Play(new string[0], Engine.frameLength);
		Assert.NotNull(Program.scorePanel);
		Assert.NotSame(previous, Program.scorePanel);
	}

	[Theory]
	[InlineData("2.5", false, "3000")]
	[InlineData("2.4", true, "2000")]
	public void ScoresTheLevel(string restTime, bool endedPaused, string restTimeScore) {
		// A timeScale of 0 makes deltaTime 0, so game time stops moving forward in Engine.Run.
		Time.timeScale = endedPaused ? 0 : 1;
		var panel = Play(5, "Level2_restTimeValue=" + restTime, "Level2_yellowBoxCount=2", "Level2_bonusCount=4");
		Assert.Equal("2", panel.levelNumber.Text);
		Assert.Equal(restTimeScore, panel.restTimeScoreCalc.Text);
		Assert.Equal("1000", panel.yellowBoxScoreCalc.Text);
		Assert.Equal("400", panel.bonusScoreCalc.Text);
		// The level score is the rest-time score plus 1000 and 400; for example, 3000 + 1400 =
		// 4400.
		Assert.Equal((int.Parse(restTimeScore) + 1400).ToString(), panel.levelScore.Text);
	}

	[Theory]
	[InlineData(3000, true, 4400)]
	[InlineData(5000, false, 5000)]
	public void KeepsTheBestScore(int storedScore, bool record, int finalScore) {
		var panel = Play(5, "Level2_finalScore=" + storedScore, "Level2_restTimeValue=3", "Level2_yellowBoxCount=2", "Level2_bonusCount=4");
		Assert.Equal(finalScore, PlayerPrefs.GetInt("Level2_finalScore"));
		Assert.Equal(record, panel.newScoreText.gameObject.active);
		Assert.Equal(record, panel.newScoreTextBackround.gameObject.active);
		float angle = panel.newScoreTextBackround.transform.eulerAngles.z;
		// One more game second turns the badge background by about 20 degrees when there is a
		// record, and does not turn it otherwise.
		Engine.Run(1);
		Assert.Equal(record ? 20 : 0, panel.newScoreTextBackround.transform.eulerAngles.z - angle, 0.1);
	}

	[Theory]
	[InlineData(2, 0, 1, 1)]
	[InlineData(3, 0, 2, 2)]
	[InlineData(6, 0, 3, 3)]
	[InlineData(2, 3, 1, 3)]
	public void AwardsRatings(int restTime, int storedState, int ratings, int state) {
		var panel = Play(5, "Level2_State=" + storedState, "Level2_restTimeValue=" + restTime, "Level2_goodLimit=3000", "Level2_excellentLimit=6000");
		Assert.Equal(new[] { true, ratings > 1, ratings > 2 }, new[] { panel.bad, panel.good, panel.excellent }.Select(rating => rating.gameObject.active));
		var points = new[] { panel.badParticlePoint, panel.goodParticlePoint, panel.excellentParticlePoint };
		// Reads the positions from the logged particle copy lines, in the order they were made.
		var copies = screen.ToString().Split('\n').Where(line => line.Contains("particleFX(Clone) instantiated at ")).Select(line => line.Split(" at ")[1]);
		Assert.Equal(points.Take(ratings).Select(point => point.position.ToString()), copies);
		Assert.Equal(state, PlayerPrefs.GetInt("Level2_State"));
	}

	[Theory]
	[InlineData(Program.totalLevelCount, UIButton.CONTROL_STATE.DISABLED)]
	[InlineData(Program.totalLevelCount - 1, UIButton.CONTROL_STATE.NORMAL)]
	public void LocksTheNextLevelOnTheLastLevel(int level, UIButton.CONTROL_STATE state) {
		Program.Play(new[] { "currentLevelIndex=" + level }, 1);
		Assert.Equal(state, Program.scorePanel.nextLevelButton.controlState);
	}

	[Fact]
	public void AllowsBackOnlyAtTheEnd() {
		// Three seconds is too early for back to be allowed; two more seconds make five in total.
		var panel = Play(3);
		Assert.False(panel.canBack);
		Assert.Null(panel.buttonPanel.transition);
		Engine.Run(2);
		Assert.True(panel.canBack);
		Assert.Equal("Bring In Forward", panel.buttonPanel.transition);
	}
}
