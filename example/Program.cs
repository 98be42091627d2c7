// The start: does Unity's part for the scripts in src/. It builds the scene they expect, runs frames,
// takes taps and prints a line for what the screen would show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every BuildScene call overwrites these statics, so after a reload they refer to the new
    /// scene's objects. Main's status line and the tests read them.
    /// </summary>
    public static Text scoreText, highScoreText, gameOverText;
    public static GameObject player;
    public static Bounce bounce;
    public static Animator animator;

    /// <summary>
    /// SceneManager calls this builder for both build indices after emptying Engine.objects. Index
    /// 0 gets LevelGeneration and any other index gets LevelGeneration2.
    /// </summary>
    public static void BuildScene(int buildIndex)
    {
        player = NewObject("Player", new Vector3(0, 0.5f, 0)).gameObject;
        player.AddComponent<Rigidbody>();
        GameObject controller = new GameObject("Controller");
        bounce = controller.AddComponent<Bounce>();
        GameObject canvas = new GameObject("Canvas");
        animator = canvas.AddComponent<Animator>();
        bounce.canvas = canvas.AddComponent<Canvas>();
        bounce.player = player.transform;
        bounce.scoreText = scoreText = new GameObject("Score").AddComponent<Text>();
        bounce.highScoreText = highScoreText = new GameObject("High Score").AddComponent<Text>();
        // GameOverManager shares the canvas object with the Animator, which lets the tests reach
        // it through Program.animator.
        GameOverManager gameOver = canvas.AddComponent<GameOverManager>();
        gameOver.player = player;
        gameOver.GameOverText = gameOverText = new GameObject("Game Over").AddComponent<Text>();

        // Wired by field name, as the inspector would: LevelGeneration2's names end in "Obj".
        GameObject level = new GameObject("Level");
        MonoBehaviour generation = buildIndex == 0 ? level.AddComponent<LevelGeneration>() : level.AddComponent<LevelGeneration2>();
        string suffix = buildIndex == 0 ? "" : "Obj";
        // Each generator field receives the controller object, not the player. If the generator
        // has no field of that name, GetField returns null and SetValue throws.
        generation.GetType().GetField("player" + suffix).SetValue(generation, controller);
        string[] colours = { "DarkGreen", "LightGreen", "LightBlue", "DarkBlue", "Pink", "Gold" };
        for (int k = 0; k < colours.Length; k++)
        {
            // Step k sits at (0.6k, 0.5k, 0), so Gold, with k = 5, is at (3.0, 2.5, 0).
            GameObject step = NewObject(colours[k], new Vector3(0.6f * k, 0.5f * k, 0)).gameObject;
            // The platform, its two end markers and the two walls, in the order the generators place them.
            foreach (float z in new[] { 0f, 1.5f, -1.5f, 3.01f, -3.01f })
                NewObject(colours[k] + " part", step.transform.position + new Vector3(0, 0, z)).SetParent(step.transform);
            // GetChild counts children in creation order. Child 0 is the platform, made kinematic
            // so Frame's gravity skips it, and children 1 and 2 are the markers at z 1.5 and -1.5.
            step.transform.GetChild(0).gameObject.AddComponent<Rigidbody>().isKinematic = true;
            MovingPlatforms moving = step.AddComponent<MovingPlatforms>();
            moving.playerObj = controller;
            moving.platform = step.transform.GetChild(0);
            moving.startTransform = step.transform.GetChild(1);
            moving.endTransform = step.transform.GetChild(2);
            generation.GetType().GetField(colours[k] + suffix).SetValue(generation, step);
        }
    }

    static Transform NewObject(string name, Vector3 position)
    {
        Transform transform = new GameObject(name).transform;
        transform.position = position;
        return transform;
    }

    /// <summary>
    /// Instantiate appends copies to Engine.objects, so this gives the latest copied step, or Gold
    /// before any copy. Last throws if there is no step at all.
    /// </summary>
    public static GameObject NewestStep() => Engine.objects.Last(o => o.GetComponent<MovingPlatforms>() != null);

    public static void Main(string[] args)
    {
        SceneManager.builders[0] = SceneManager.builders[1] = BuildScene;
        SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        // The loop ends when ReadLine returns null at the end of input.
        for (string command; (command = Console.ReadLine()?.Trim()) != null;)
        {
            // A number runs that many untapped frames, so 0 only prints the status line. Any other
            // text prints the help and skips the status line.
            if (command == "tap") Engine.Frame(true);
            else if (int.TryParse(command, out int frames)) for (int i = 0; i < frames; i++) Engine.Frame(false);
            else if (command == "gizmos") Engine.DrawGizmos();
            else { Console.WriteLine("commands: tap, a whole number of frames, gizmos"); continue; }
            GameObject step = NewestStep();
            Console.WriteLine($"{scoreText.text} | {highScoreText.text} | {gameOverText.text} | player {player.transform.position}"
                + $" | newest step {step.name} {step.transform.GetChild(0).position}");
        }
    }
}
