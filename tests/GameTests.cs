/*
 * Drives the example program over the game in xUnit tests and checks the status and log lines it
 * prints. Each test constructs its own AssemblyLoadContext, loads Game.dll and example.dll from
 * the test folder into it, and feeds a command script as console input. Parallel runs are turned
 * off because every Run swaps the process-wide Console input and output. Prefs calls the loaded
 * copy's PlayerPrefs by reflection, so values set before Run seed that run's game.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using SDK.Api;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	readonly Assembly game;
	readonly MethodInfo start;

	// Each test loads the game anew, as a new start would: no static state is shared.
	public GameTests() {
		var context = new AssemblyLoadContext(null);
		game = context.LoadFromAssemblyPath(AppContext.BaseDirectory + "Game.dll");
		start = context.LoadFromAssemblyPath(AppContext.BaseDirectory + "example.dll").EntryPoint;
	}

	string Run(string script) {
		var output = new StringWriter();
		Console.SetIn(new StringReader(script));
		Console.SetOut(output);
		// The top-level entry point gets empty arguments and returns when input runs out or a quit
		// is raised.
		start.Invoke(null, new object[] { new string[0] });
		return output.ToString();
	}

	object Prefs(string method, params object[] args) => game.GetType("UnityEngine.PlayerPrefs").GetMethod(method).Invoke(null, args);

	static string Last(string output) => output.TrimEnd().Split('\n').Last();

	/// <summary>
	/// This collects the value after each "name " in order, either a parenthesised group or one
	/// token, joined by spaces: one value per status line.
	/// </summary>
	static string Column(string output, string name) =>
		string.Join(" ", Regex.Matches(output, @"\b" + name + @" (\(.*?\)|\S+)").Select(m => m.Groups[1].Value));

	[Fact]
	public void LevelStart() {
		Prefs("SetInt", "CurrentLife", 5);
		// The five lives set in prefs and the two ring objects show in the first status line,
		// printed after "play".
		Assert.StartsWith("lives 5 | 0 / 2 | Level 1 |", Run("obj r ring_element\nobj s ring_element\nplay"));
	}

	[Fact]
	public void AdPreload() {
		Prefs("SetInt", "CurrentLife", 1);
		// With one life left, a thorn hit and one frame show the game_over ad that was loaded
		// earlier.
		Assert.Contains("Ad shown: game_over", Run("obj t thorn_element\nplay\nhit t\nframes 1"));
	}

	[Fact]
	public void KeyboardSpeedIsClamped() {
		// There is one status line per command. Play and the first axis line show rest, the frame
		// brings -3 down to -2 (maxSpeed is 2), the second axis line still shows -2, and the last
		// frame gives 1.
		Assert.Equal("(0, 0) (0, 0) (-2, 0) (-2, 0) (1, 0)", Column(Run("play\naxis -3\nframes 1\naxis 0.5\nframes 1"), "vel"));
	}

	[Fact]
	public void Buttons() {
		var output = Run("play\nsend OnClickRightButton\nframes 1\nsend OnReleaserightButton\nframes 1\nsend OnClickLeftButton\nframes 1");
		Assert.Equal("(0, 0) (0, 0) (2, 0) (2, 0) (0, 0) (0, 0) (-2, 0)", Column(output, "vel"));
	}

	[Theory]
	[InlineData("obj g grounds\nplay\nhit g\nframes 1\nsend Jump", "(0, 1.5999999)")]
	[InlineData("obj g grounds\nobj p pumper_element\nplay\nhit p\nhit g\nframes 1\nkey UpArrow\nframes 1", "(0, 1.8399999)")]
	[InlineData("obj s super_ground\nplay\nhit s\nframes 1\nkey Space\nsend Update", "(0, 1.8)")]
	[InlineData("obj g grounds\nplay\nhit g\nframes 1\nsend Jump\nhit g\nframes 1\nsend Jump", "(0, 1.5999999)")]
	[InlineData("play\nframes 1\nsend Jump", "(0, 0)")]
	public void Jump(string script, string velocity) {
		Assert.EndsWith(" vel " + velocity + " gravity 0.25", Last(Run(script)));
	}

	[Fact]
	public void OnlyABiggerBallRisesInWater() {
		var output = Run("obj w water 0 -1 water\nobj p pumper_element\nplay\nframes 1\nhit p\nframes 1\nmove 5 5\nframes 1");
		// Six status lines: the ball starts at the origin inside the water box at (0, -1). After
		// the pump and a frame its gravity turns -0.2, and after moving to (5, 5) the next frame
		// sets 0.25.
		Assert.Equal("1 1 1 -0.2 -0.2 0.25", Column(output, "gravity"));
	}

	[Fact]
	public void PumpOnceAndDeflateOnGround() {
		var output = Run("obj p pumper_element\nobj d deflater_element\nplay\nhit p\nhit p\nhit d\nframes 1\nsend Jump");
		Assert.Equal("(1, 1, 1) (1.35, 1.35, 1.35) (1.35, 1.35, 1.35) (1, 1, 1) (1, 1, 1) (1, 1, 1)", Column(output, "scale"));
		Assert.EndsWith(" vel (0, 1.5999999) gravity 0.25", Last(output));
	}

	[Fact]
	public void RingCountsOnce() {
		var output = Run("obj r ring_element\nobj s ring_element\nplay\nhit r\nhit r");
		Assert.Contains("Play RingSound", output);
		Assert.StartsWith("lives 3 | 1 / 2 |", Last(output));
	}

	[Fact]
	public void ThornCostsOneLifePerExplosionAndRespawnsAtCheckpoint() {
		// The checkpoint sits at (4, 1); 25 frames advance stub time by 0.5 s before the last line
		// is checked.
		var output = Run("obj c checkpoint_element 4 1\nobj t thorn_element\nobj p pumper_element\nplay\nenter c\nhit p\nhit t\nhit t\nframes 25");
		Assert.Single(Regex.Matches(output, "Play ExplosionSound"));
		Assert.StartsWith("lives 2 | 0 / 0 | Level 1 | pos (4, 1, 0) scale (1, 1, 1)", Last(output));
	}

	[Fact]
	public void ExtraLife() {
		Assert.StartsWith("lives 4 |", Last(Run("obj l life_element\nplay\nenter l")));
	}

	[Fact]
	public void GateStaysShutWhileARingIsLeft() {
		Assert.DoesNotContain("LoadLevel", Run("obj r ring_element\nobj g gate_element\nplay\nframes 1\nhit g"));
	}

	[Fact]
	public void GateLoadsTheNextLevelWithTheLives() {
		var output = Run("obj r ring_element\nobj g gate_element\nobj l life_element\nplay\nenter l\nhit r\nframes 1\nhit g\nplay");
		Assert.Contains("LoadLevel Map2\n", output);
		Assert.StartsWith("lives 4 | 0 / 0 | Level 2 |", Last(output));
	}

	[Fact]
	public void GameOver() {
		// The last frame's LoadLevel clears every live object, so no status line follows it; prefs
		// are then read with -1 as the default, so each key must have been written.
		var output = Run("obj t thorn_element\nplay\nhit t\nframes 30\nhit t\nframes 30\nhit t\nframes 24\nframes 1");
		Assert.Matches("Ad shown: game_over\nlives 0 .*\nLoadLevel GameOver\n$", output);
		Assert.Equal(new object[] { 0, 3, 1 }, new[] { "Score", "CurrentLife", "CurrentLevel" }.Select(key => Prefs("GetInt", key, -1)));
	}

	[Fact]
	public void OnlyTheGameOverPlacementLeadsToGameOver() {
		var output = new StringWriter();
		Console.SetOut(output);
		// Unlike the other tests, this one uses the game's types through the test assembly's own
		// reference, not a freshly loaded copy.
		var ball = new GameObject("ball").AddComponent<BallController>();
		ball.HandleAdFailed(this, new AdListenerEventAgr { param = "level_end" });
		MonoBehaviour.Frame(0.5f);
		Assert.Equal("", output.ToString());
		ball.HandleAdFailed(this, new AdListenerEventAgr { param = "game_over" });
		MonoBehaviour.Frame(0.5f);
		Assert.Equal("LoadLevel GameOver\n", output.ToString());
	}

	[Theory]
	[InlineData("CurrentLevel", 3)]
	[InlineData("MaxLevel", 5)]
	public void MaxLevelRisesAndNeverFalls(string key, int level) {
		// Setting CurrentLevel to 3 must raise MaxLevel to 3, while a stored MaxLevel of 5 must
		// stay 5.
		Prefs("SetInt", key, level);
		Run("play\nframes 1");
		Assert.Equal(level, Prefs("GetInt", "MaxLevel", 0));
	}

	[Fact]
	public void Gizmo() {
		Assert.Contains("Gizmo RGBA(1, 0, 1, 1) (0, 0, 0) (0, -1, 0)\n", Run("play\nsend OnDrawGizmos"));
	}

	[Fact]
	public void StartSDK() {
		// The second start reaches the stub's error callback, so its event name is printed last.
		Assert.Equal("SDKFinishedExcuteListener\nSDKFinishedListener\nSDKErrorListener\n", Run("sdk start\nsdk start"));
	}

	[Fact]
	public void ExitApp() {
		// Quitting stops the loop, so "sdk show after" is never read.
		Assert.Equal("", Run("sdk exit\nsdk show after"));
	}

	[Fact]
	public void ShowTest() {
		Assert.Equal("hello world\n", Run("sdk show hello world"));
	}
}
