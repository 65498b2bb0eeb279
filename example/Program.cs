// Example host: plays Unity's part for CalteRia's two scripts, reading the pad from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;

// Building the scene already calls both scripts' Start, before any input is read.
Scene scene = new Scene();
bool quit = false;
// The loop below stops only when something calls Application.Quit, which raises this event;
// closing standard input alone does not end it.
Application.quitting += () => quit = true;

// Console.ReadLine blocks, so a separate thread fills a thread-safe queue while the frame loop
// keeps running whether or not input arrives.
ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
Thread reader = new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        lines.Enqueue(line);
    }
});
// A background thread does not keep the process alive, so the program can exit while the reader is
// still blocked in ReadLine.
reader.IsBackground = true;
reader.Start();

// The last text printed: a screen is written only when it differs, so a frame that changes nothing
// prints nothing.
string shown = null;
bool held = false;
while (!quit)
{
    List<string> buttons = new List<string>();
    Dictionary<string, float> axes = new Dictionary<string, float>();
    // A line is held for one frame and let go in the next.
    if (!held && lines.TryDequeue(out string line))
    {
        // A bare name such as Square is a button, and DPAD_X=-1 sets that axis to -1 for the
        // frame; a=b=c or DPAD_X=abc gives an empty frame but still uses its turn.
        string[] parts = line.Trim().Split('=');
        if (parts.Length == 1)
        {
            buttons.Add(parts[0]);
        }
        else if (parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            axes[parts[0]] = value;
        }
        // The frame after any input line is always empty, so a button is seen pressed then
        // released and an axis returns to zero; two equal lines in a row count as two presses.
        held = true;
    }
    else
    {
        held = false;
    }
    scene.Frame(buttons, axes);

    string screen = scene.Describe();
    if (screen != shown)
    {
        Console.WriteLine(screen);
        shown = screen;
    }
    Thread.Sleep(16);
}

// The scene: creates and wires the objects, and calls the scripts' Start once and Update every frame.
public class Scene
{
    private static string[] rowNames = { "top", "middle", "bottom" };

    public GameController controller;
    public InputManager input;

    public Scene()
    {
        GameObject game = new GameObject("Game");
        controller = game.AddComponent<GameController>();
        input = game.AddComponent<InputManager>();
        input.controller = controller;

        controller.startScreen = new GameObject("StartScreen");
        controller.endScreen = new GameObject("EndScreen");
        controller.gameOverlay = new GameObject("GameOverlay");
        controller.ground = new GameObject("Ground");
        // The ground needs a Renderer because Describe and the tests read its material's name.
        controller.ground.AddComponent<Renderer>();
        controller.accuracyObject = new GameObject("Accuracy");
        controller.accuracyText = controller.accuracyObject.AddComponent<TextMeshProUGUI>();
        controller.timerObject = new GameObject("Timer");
        controller.timerText = controller.timerObject.AddComponent<TextMeshProUGUI>();
        controller.correct = new GameObject("Correct").AddComponent<TextMeshProUGUI>();
        controller.incorrect = new GameObject("Incorrect").AddComponent<TextMeshProUGUI>();
        controller.averageTime = new GameObject("AverageTime").AddComponent<TextMeshProUGUI>();

        // As on the FRC 2023 grid: cone, cube, cone in each group of three, and a row of hybrids at the bottom.
        GameObject[][] rows = { controller.topRow, controller.middleRow, controller.bottomRow };
        // The three arrays belong to the controller and are filled in place, so each must already
        // exist with at least nine slots.
        for (int row = 0; row < 3; row++)
        {
            for (int column = 0; column < 9; column++)
            {
                GameObject goal = new GameObject("Goal " + row + "," + column);
                // Row 2 is all Hybrid; above it columns 1, 4 and 7 are Cube and the rest Cone,
                // e.g. row 0 column 4 gives 4 % 3 = 1, a Cube.
                goal.tag = row == 2 ? "Hybrid" : column % 3 == 1 ? "Cube" : "Cone";
                // Cones get PVC, Cubes and Hybrids Wood; Load gives null when no such file is in
                // Assets/Resources.
                goal.AddComponent<Renderer>().material = Resources.Load<Material>(goal.CompareTag("Cone") ? "PVC" : "Wood");
                rows[row][column] = goal;
            }
        }

        Call(input, "Start");
        Call(controller, "Start");
    }

    public void Frame(List<string> buttons, Dictionary<string, float> axes)
    {
        Input.SetFrame(buttons, axes);
        Call(input, "Update");
        Call(controller, "Update");
    }

    // Returns the row and column of the red goal, or null when none is red.
    public int[] RedGoal()
    {
        // Scans the top row first, left to right, so the first red goal found wins; it reads
        // controller.goals, not the row arrays filled above.
        for (int row = 0; row < 3; row++)
        {
            for (int column = 0; column < 9; column++)
            {
                if (controller.goals[row, column].GetComponent<Renderer>().material.color.r > 0)
                {
                    return new[] { row, column };
                }
            }
        }
        return null;
    }

    public string Describe()
    {
        if (controller.startScreen.activeSelf)
        {
            return "Start: Square or LeftArrow for an unlimited game, Circle or RightArrow for a timed one (30 s)";
        }
        if (controller.endScreen.activeSelf)
        {
            string results = "Results: " + controller.correct.text + ", " + controller.incorrect.text + ", " + controller.averageTime.text;
            if (controller.accuracyObject.activeSelf)
            {
                results += ", " + controller.accuracyText.text;
            }
            return results + ". Triangle: back to the start";
        }
        int[] red = RedGoal();
        // Columns are shown counting from 1: goal {0, 4} reads as top row, column 5.
        string screen = "Red goal: " + rowNames[red[0]] + " row, column " + (red[1] + 1) + " (" + controller.goals[red[0], red[1]].tag + "); ground: " + controller.ground.GetComponent<Renderer>().material.name;
        if (controller.timerObject.activeSelf)
        {
            screen += "; " + controller.timerText.text;
        }
        return screen;
    }

    /// <summary>
    /// Start and Update are found by name among non-public instance methods only, so the scripts
    /// must declare them that way.
    /// </summary>
    private static void Call(MonoBehaviour behaviour, string message)
    {
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(behaviour, null);
    }
}
