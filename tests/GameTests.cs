/*
 * Plays Program.Run with scripted input lines and checks the printed frames, the log lines and the
 * scene left in the static engine state afterwards. Host.Play captures all console output for one
 * run, one frame per line. Logs keeps only the non-frame lines: log, error and "ignored:" lines.
 * Scene, players, input and network flags are process-wide statics, so tests run one at a time.
 * Each Play starts again from the menu.
 */
using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine and the network are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the host with one line of input a frame, as a user does, and reads the scene it leaves.</summary>
internal static class Host
{
	public static string Play(params string[] lines)
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Times returns lines already joined with "\n", so one argument can stand for many frames.
		Program.Run(new StringReader(string.Join("\n", lines) + "\n"));
		return output.ToString();
	}

	public static string Times(int count, string line)
	{
		return string.Join("\n", Enumerable.Repeat(line, count));
	}

	/// <summary>The log lines, without the frame lines.</summary>
	public static string[] Logs(string output)
	{
		return output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Where(l => !l.StartsWith("frame ")).ToArray();
	}

	public static GameObject Player(int number)
	{
		return GameObject.Find("Player " + number);
	}

	public static double Offset(string layer)
	{
		return GameObject.Find(layer).GetComponent<Renderer>().material.mainTextureOffset.x;
	}
}

public class PlayTests
{
	[Fact]
	public void StartButtonLoadsTheLevel()
	{
		Host.Play("click Start");
		Assert.NotNull(GameObject.Find("LevelManager"));
		Assert.Null(GameObject.Find("Start"));
	}

	[Fact]
	public void ExitButtonQuitsAfterItsFrame()
	{
		string output = Host.Play("click Exit", "");
		Assert.Equal(new[] { "exitgame" }, Host.Logs(output));
		Assert.True(Application.isQuitting);
		Assert.DoesNotContain("frame 2:", output);
	}

	[Fact]
	public void HoverPlaysTheClipEveryFrame()
	{
		string output = Host.Play("hover Start", "hover Start", "hover Exit");
		Assert.Equal(new[] { "Start: plays hover", "Start: plays hover", "Exit: plays hover" }, Host.Logs(output));
	}

	[Fact]
	public void MenuBackgroundScrollsWithTimeAndCamera()
	{
		Host.Play("", "", "");
		// After 3 frames Time.time is 0.06. The camera at x = 10 with moveSpeed 0.1 gives 1.0,
		// plus 0.06 × scrollSpeed 0.02.
		Assert.Equal(10 * 0.1 + 0.06 * 0.02, Host.Offset("Background 1"), 4);
		Assert.Equal(10 * 0.2 + 0.06 * 0.05, Host.Offset("Background 2"), 4);
	}

	[Fact]
	public void PlayersJoinAndLeaveBySlot()
	{
		// The "leave" removes player 1, and the next "join" takes slot 1 again. Player 2 keeps id
		// 2, its upside-down gravity and its own controller name.
		Host.Play("click Start", "join", "join", "leave", "join");
		GameObject second = Host.Player(2);
		Assert.Equal(1, Host.Player(1).GetComponent<PlayerController>().id);
		Assert.Equal(2, second.GetComponent<PlayerController>().id);
		Assert.Equal("Player 2", second.GetComponent<Animator>().runtimeAnimatorController.name);
		Assert.Same(second.GetComponent<Animator>(), second.GetComponent<NetworkAnimator>().animator);
		Assert.Equal(-1f, second.GetComponent<Rigidbody2D>().gravityScale);
		Assert.Equal(-1f, second.transform.localScale.y);
		Assert.Equal(1f, Host.Player(1).GetComponent<Rigidbody2D>().gravityScale);
		Assert.Equal("Player 1", Host.Player(1).GetComponent<Animator>().runtimeAnimatorController.name);
	}

	[Fact]
	public void PlayerRunsAndJumps()
	{
		// Thirty idle frames let the player settle on the floor. The 15 "right" frames then give x
		// = 15 × 300 × 0.02 × 0.02 = 1.8.
		Host.Play("click Start", "join", Host.Times(30, ""), Host.Times(10, "right"), "jump", Host.Times(5, "right"));
		Transform player = Host.Player(1).transform;
		Assert.Equal(15 * 300 * 0.02 * 0.02, player.position.x, 2);
		Assert.True(player.position.y > 1f);
		Assert.True(Host.Player(1).GetComponent<Animator>().GetBool("isRunning"));
	}

	[Fact]
	public void SpikesSendThePlayerBackToSpawn()
	{
		// Walking left reaches the spikes at x = -6. One printed frame must show the player back
		// at spawn.
		string output = Host.Play("click Start", "join", Host.Times(60, "left"));
		Assert.Contains("Player 1 (0.00, 1.00) left", output);
		Assert.True(Host.Player(1).transform.position.x > -5f);
	}

	[Fact]
	public void LevelLayersFollowTheirPlayersSinceJoining()
	{
		// Each player moves 10 × 0.12 = 1.2 to the right.
		Host.Play("click Start", "join", "join", Host.Times(10, "right 2:right"), "");
		Assert.Equal(1.2 * 0.5, Host.Offset("WG 1"), 3);
		Assert.Equal(1.2 * 0.2 + 0.5 * 0.28 * 0.02, Host.Offset("BG 1"), 3);
	}

	[Fact]
	public void LeverFlipsOnEachPressInItsTriggerOnly()
	{
		// Thirty "right" frames bring player 1 to x = 3.6, inside the lever trigger, so both
		// presses count. Twenty more frames carry it past, so the last press logs nothing.
		string output = Host.Play("click Start", "join", Host.Times(30, "right"), "fire", "fire", Host.Times(20, "right"), "fire");
		Assert.Equal(new[] { "lever: on", "lever: off" }, Host.Logs(output));
	}

	[Fact]
	public void CrateBreaksOnceAndStopsReacting()
	{
		// Player 2 walks under the ceiling into the crate. Only the first press breaks it, and the
		// crate's collider stays disabled afterwards.
		string output = Host.Play("click Start", "join", "join", Host.Times(62, "2:right"), "2:fire", "2:fire", Host.Times(20, "2:right"));
		Assert.Equal(new[] { "crate: enter", "crate: broken", "crate: exit" }, Host.Logs(output));
		Assert.False(GameObject.Find("Crate").GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void DoorFinishesTheLevelWithBothPlayersUntilItLoadsAgain()
	{
		// Both players reach the door, so the level finishes. Time then freezes, and with
		// timeScale 0 deltaTime is 0, so player 1 stays short of x = 12.
		string output = Host.Play("click Start", "join", "join", Host.Times(110, "right 2:right"));
		Assert.Equal(new[] { "crate: enter", "crate: exit", "level: finished" }, Host.Logs(output));
		Assert.EndsWith("frozen", output.TrimEnd());
		Assert.True(Host.Player(1).transform.position.x < 12f);
		// Loading the level again must set timeScale back to 1.
		SceneManager.LoadScene(1);
		Assert.Equal(1f, Time.timeScale);
	}
}

public class RuleTests
{
	[Fact]
	public void JumpOnlyFromTheFloorAndPlayerTwoJumpsDownAndLandsUp()
	{
		// Fifty frames after its first jump, player 1 is still in the air. The last "jump" must
		// not apply, so it is still falling.
		Host.Play("click Start", "join", "join", Host.Times(30, ""), "jump 2:jump", Host.Times(50, ""), "jump");
		Assert.True(Host.Player(1).GetComponent<Rigidbody2D>().velocity.y < 0f);
		Assert.True(Host.Player(2).transform.position.y < 6f);
		// Player 2 jumps downward and lands back under the ceiling, at y = 8 − 0.5 = 7.5.
		Host.Play("click Start", "join", "join", Host.Times(30, ""), "2:jump", Host.Times(150, ""));
		Animator animator = Host.Player(2).GetComponent<Animator>();
		Assert.Equal(7.5, Host.Player(2).transform.position.y, 2);
		Assert.False(animator.GetBool("isJumping") || animator.GetBool("isFalling"));
	}

	[Fact]
	public void WalkingTurnsEitherPlayerWhilePlayerTwoStaysUpsideDown()
	{
		// Frame 4 is the "left" line: both face left. The two "right" frames then turn both back,
		// with player 2 still flipped.
		string output = Host.Play("click Start", "join", "join", "left 2:left", "right 2:right", "right 2:right");
		Assert.Matches(@"frame 4: Player 1 \S+ \S+ left .*Player 2 \S+ \S+ left upside-down", output);
		Assert.True(Host.Player(1).transform.localScale.x > 0f);
		Assert.True(Host.Player(2).transform.localScale.x > 0f && Host.Player(2).transform.localScale.y < 0f);
	}

	[Fact]
	public void OnePlayerAloneInTheDoorDoesNotFinish()
	{
		// Only player 1 walks, so neither the door nor the crate logs anything.
		string output = Host.Play("click Start", "join", "join", Host.Times(110, "right"));
		Assert.Empty(Host.Logs(output));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LayersWaitForPlayersAndAThirdJoinIsLogged()
	{
		// With no players joined, the level layers keep offset 0.
		Host.Play("click Start", Host.Times(5, ""));
		Assert.Equal(0, Host.Offset("WG 1"));
		Assert.Equal(0, Host.Offset("BG 1"));
		// The third join logs an exception, yet player 1 still moves 0.12 in its one "right"
		// frame.
		string output = Host.Play("click Start", "join", "join", "join", "right");
		Assert.Contains("error: IndexOutOfRangeException", output);
		Assert.Equal(0.12, Host.Player(1).transform.position.x, 2);
	}
}
