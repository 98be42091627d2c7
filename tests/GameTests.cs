/*
 * Plays the scripts in src/ through the stub engine under xUnit and checks scoring, the tap
 * window, platform speed, death and reload, the high score, step copying, platform motion and
 * gizmos. Each test first calls Load, which deletes the prefs file, registers Program.BuildScene
 * and builds the scene. The test then advances frames with Engine.Frame, passing true for a tap,
 * and reads the statics that Program resets on every build. Engine.objects, SceneManager, the
 * prefs file and Console are all shared static state, so parallel runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static Vector3 Ball => Program.player.transform.position;

    static void Load(int buildIndex)
    {
        // Without the file every test starts with a high score of 0; File.Delete does nothing when
        // the file is absent.
        File.Delete("PlayerPrefs.txt");
        SceneManager.builders[0] = SceneManager.builders[1] = Program.BuildScene;
        // Outside a frame the load happens at once, so Program's fields are ready when this
        // returns.
        SceneManager.LoadScene(buildIndex);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(false);
    }

    // Runs frames until the ball falls just inside the window below yFall, then taps.
    static void TapInWindow(float yFall)
    {
        while (Program.player.GetComponent<Rigidbody>().velocity.y >= 0 || Ball.y > yFall - 0.05f) Engine.Frame(false);
        // The loop stops once the ball is falling and at or below yFall - 0.05, for example 0.55
        // for 0.6. The physics step of this tapped frame moves the ball once more before Update
        // sees the tap.
        Engine.Frame(true);
    }

    /// <summary>
    /// GameOverManager sits on the canvas next to the Animator, so it is reached through
    /// Program.animator.
    /// </summary>
    static void Die()
    {
        while (!Program.animator.GetComponent<GameOverManager>().isDead) Engine.Frame(false);
    }

    [Fact]
    public void TapScoresOnlyInsideTheWindow()
    {
        Load(0);
        // A tap on the very first frame, with the ball near its start height of 0.5, scores. After
        // 10 untapped frames gravity has taken 9.81 × 0.02 = 0.1962 per frame off the ball's
        // vertical velocity, and a tap then scores nothing.
        Engine.Frame(true);
        Assert.Equal("Score: 1", Program.scoreText.text);
        Assert.Equal(4, Program.player.GetComponent<Rigidbody>().velocity.y, 3);

        Load(0);
        Frames(10);
        Engine.Frame(true);
        Assert.Equal("Score: 0", Program.scoreText.text);
        Assert.True(Program.player.GetComponent<Rigidbody>().velocity.y < 0);
    }

    [Fact]
    public void EachJumpStepsForwardAndSpeedsUpWhileAtOrBelow2_7()
    {
        Load(0);
        // Step k is at height 0.5k, so each window sits 0.6 above the current step: 0.6 for step
        // 0, then 1.1 for step 1. The 25 frames let the ball land, and its x of 0.6 or 1.2 matches
        // step 1 or step 2.
        TapInWindow(0.6f);
        Frames(25);
        Assert.Equal(0.6f, Ball.x, 4);
        Assert.Equal(1.57f, Program.bounce.platformSpeed, 4);
        TapInWindow(1.1f);
        Frames(25);
        Assert.Equal(1.2f, Ball.x, 4);
        Assert.Equal(1.64f, Program.bounce.platformSpeed, 4);

        // At exactly 2.7 the speed still rises by 0.07 to 2.77. From 2.77 it is above 2.7, so the
        // next jump leaves it unchanged.
        Program.bounce.platformSpeed = 2.7f;
        TapInWindow(1.6f);
        Frames(25);
        Assert.Equal(2.77f, Program.bounce.platformSpeed, 4);
        TapInWindow(2.1f);
        Frames(25);
        Assert.Equal(2.77f, Program.bounce.platformSpeed, 4);
    }

    [Fact]
    public void FallingBelowMinusTwoEndsTheGameAndReloadsTheSameScene()
    {
        Load(1);
        Engine.Frame(true);
        Die();
        Assert.True(Ball.y < -2);
        Assert.Equal("Game Over", Program.gameOverText.text);
        Assert.Contains("GameOver", Program.animator.triggers);

        Bounce dead = Program.bounce;
        // The reload comes between 250 and 251 frames after death, which at 0.02 s a frame is
        // about 5 seconds. Until then Program.bounce is still the dead scene's object, and
        // BuildScene replaces it afterwards.
        Frames(249);
        Assert.Same(dead, Program.bounce);
        Frames(2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Score: 0", Program.scoreText.text);
    }

    [Fact]
    public void HighScoreOutlivesTheGameAndOnlyRises()
    {
        Load(0);
        Engine.Frame(true);
        Die();
        // 251 frames carry the game past the reload, so the new scene shows the stored high score.
        Frames(251);
        Assert.Equal("High Score: 1", Program.highScoreText.text);

        // The second game scores 0, which must not lower the saved 1. The file survives the reload
        // because only Load deletes it.
        Die();
        Frames(251);
        Assert.Equal("High Score: 1", Program.highScoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("High Score"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void EachScoringTapCopiesOneStepToTheNextPlace(int buildIndex)
    {
        Load(buildIndex);
        Engine.Frame(true);
        GameObject step = Assert.Single(Engine.objects, o => o.name.EndsWith("(Clone)"));
        Assert.Contains(Engine.objects, o => o.name + "(Clone)" == step.name && o.GetComponent<MovingPlatforms>() != null);
        float[] z = { 0f, 1.5f, -1.5f, 3.01f, -3.01f };
        for (int i = 0; i < z.Length; i++)
            Assert.Equal(new Vector3(3.6f, 3.0f, z[i]).ToString(), step.transform.GetChild(i).position.ToString());

        // After the first jump the ball rests on step 1 at height 0.5, so the window is 1.1. The
        // second copy then lands at (4.2, 3.5), and its child 4 is the wall at z -3.01.
        TapInWindow(1.1f);
        Assert.Equal(2, Engine.objects.Count(o => o.name.EndsWith("(Clone)")));
        Assert.Equal(new Vector3(4.2f, 3.5f, -3.01f).ToString(), Program.NewestStep().transform.GetChild(4).position.ToString());
    }

    [Fact]
    public void PlatformsMoveBetweenTheirMarkersAndCopiesMoveTheirOwn()
    {
        Load(0);
        Engine.Frame(true);
        Transform original = Engine.objects.First(o => o.name == "Gold").transform.GetChild(0);
        // NewestStep gives the copy, because Instantiate appends it to Engine.objects.
        Transform copy = Program.NewestStep().transform.GetChild(0);
        float last = original.position.z, lastCopy = copy.position.z;
        int[] directions = new int[3];
        // The 150 frames last 3 seconds, and each one must move the platform by platformSpeed ×
        // 0.02. For example, 1.57 gives 0.0314. The range allows one step of overshoot past the
        // markers at ±1.5.
        for (int frame = 0; frame < 150; frame++)
        {
            Engine.Frame(false);
            float step = Program.bounce.platformSpeed * Time.fixedDeltaTime;
            Assert.Equal(step, Math.Abs(original.position.z - last), 4);
            // The copy moves by the same amount, which shows that its MovingPlatforms was pointed
            // at its own platform rather than at the original.
            Assert.Equal(step, Math.Abs(copy.position.z - lastCopy), 4);
            Assert.InRange(original.position.z, -1.5f - step, 1.5f + step);
            // The index is the sign plus one: 0 counts backward moves and 2 counts forward moves,
            // so both being nonzero means the platform turned around.
            directions[Math.Sign(original.position.z - last) + 1]++;
            last = original.position.z;
            lastCopy = copy.position.z;
        }
        Assert.True(directions[0] > 0 && directions[2] > 0);
    }

    [Fact]
    public void GizmosDrawAWireCubeOfThePlatformsSizeAtEachEndMarker()
    {
        Load(0);
        // No tap means no copies, so only the six original steps draw, each with 2 cubes, giving
        // 12 lines. One frame runs first so that every behaviour has received Awake and Start.
        Engine.Frame(false);
        Transform pink = Engine.objects.First(o => o.name == "Pink").transform;
        pink.GetChild(0).localScale = new Vector3(2, 0.2f, 1);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // DrawWireCube writes to Console, so the output is captured here and Console is restored
        // before the asserts.
        Console.SetOut(output);
        Engine.DrawGizmos();
        Console.SetOut(console);
        Assert.Equal(12, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.Contains($"wire cube at {pink.GetChild(1).position} size (2.00, 0.20, 1.00)", output.ToString());
        Assert.Contains($"wire cube at {pink.GetChild(2).position} size (2.00, 0.20, 1.00)", output.ToString());
    }
}
