/*
 * Drives the scene through Frame as a player would: a button is held for one frame, and a goal's
 * code is entered as D-pad strokes built from its row and column. The tests then check the
 * screens, the ground's material name, the red goal and the result texts. Most start with Square
 * for unlimited mode or RightArrow for the timed one, and make a wrong code by taking the next
 * row, which keeps the column and changes only the last stroke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

// Input and Application are static, as in Unity: these tests share one class so that they run one at a time.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new GameTests for each test, so every test gets its own Scene, while static
    /// Input still holds the last frame of the test before.
    /// </summary>
    private Scene scene = new Scene();

    /// <summary>
    /// One frame with the button held, then one empty frame, so the press and the release each
    /// happen once.
    /// </summary>
    private void Press(string button)
    {
        scene.Frame(new List<string> { button }, new Dictionary<string, float>());
        scene.Frame(new List<string>(), new Dictionary<string, float>());
    }

    // Enters the first strokes of a goal's code: group of columns, column in it (L, U, R), row (U, L, D).
    private void EnterCode(int[] goal, int strokes = 3)
    {
        // The empty string makes the first + a string concatenation, where char + char would add
        // numbers. Goal {1, 5}: 5 / 3 = 1 gives U, 5 % 3 = 2 gives R, row 1 gives L, so the code
        // is URL.
        string code = "LUR"[goal[1] / 3] + "" + "LUR"[goal[1] % 3] + "ULD"[goal[0]];
        for (int i = 0; i < strokes; i++)
        {
            Dictionary<string, float> axes = new Dictionary<string, float>();
            // L and R set DPAD_X to -1 or 1, U and D set DPAD_Y to 1 or -1; a neutral frame
            // follows each stroke.
            if (code[i] == 'L' || code[i] == 'R')
            {
                axes["DPAD_X"] = code[i] == 'R' ? 1 : -1;
            }
            else
            {
                axes["DPAD_Y"] = code[i] == 'U' ? 1 : -1;
            }
            scene.Frame(new List<string>(), axes);
            scene.Frame(new List<string>(), new Dictionary<string, float>());
        }
    }

    [Fact]
    public void SquareStartsAnUnlimitedGame()
    {
        Press("Square");

        Assert.True(scene.controller.gameOverlay.activeSelf);
        Assert.False(scene.controller.startScreen.activeSelf);
        Assert.False(scene.controller.timerObject.activeSelf);
        Assert.NotNull(scene.RedGoal());
    }

    [Fact]
    public void RightCodeTurnsGroundGreenAndRestoresTheGoal()
    {
        Press("Square");
        // The red goal is picked at random: enough rounds to reach every stroke of the code.
        for (int round = 0; round < 20; round++)
        {
            int[] goal = scene.RedGoal();
            EnterCode(goal);

            Assert.Equal("Green", scene.controller.ground.GetComponent<Renderer>().material.name);
            int[] next = scene.RedGoal();
            Assert.NotNull(next);
            // When the same goal comes up red again the check is skipped; otherwise the old goal
            // must be back on its first material with no red.
            if (next[0] != goal[0] || next[1] != goal[1])
            {
                GameObject picked = scene.controller.goals[goal[0], goal[1]];
                Material material = picked.GetComponent<Renderer>().material;
                Assert.Equal(picked.CompareTag("Cone") ? "PVC" : "Wood", material.name);
                Assert.Equal(0, material.color.r);
            }
        }
    }

    [Fact]
    public void WrongCodeTurnsGroundRedForASecond()
    {
        Press("Square");
        int[] goal = scene.RedGoal();
        // (row + 1) % 3 always names another row of the same column, bottom wrapping to top, so
        // only the last stroke is wrong.
        EnterCode(new[] { (goal[0] + 1) % 3, goal[1] });

        Assert.Equal("Red", scene.controller.ground.GetComponent<Renderer>().material.name);
        // Over a second passes, then one more frame lets Update notice it.
        Thread.Sleep(1100);
        scene.Frame(new List<string>(), new Dictionary<string, float>());
        Assert.Equal("Ground", scene.controller.ground.GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void CircleClearsTheStrokesEntered()
    {
        Press("Square");
        int[] goal = scene.RedGoal();
        // Two strokes of a goal in another group, which no first stroke of the right code completes.
        EnterCode(new[] { goal[0], (goal[1] + 3) % 9 }, 2);
        Press("Circle");
        EnterCode(goal);

        Assert.Equal("Green", scene.controller.ground.GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void EnterShowsTheResultsWithoutAccuracyInUnlimitedMode()
    {
        Press("Square");
        EnterCode(scene.RedGoal());
        Press("Enter");

        Assert.True(scene.controller.endScreen.activeSelf);
        Assert.Equal("Correct: 1", scene.controller.correct.text);
        Assert.Equal("Incorrect: 0", scene.controller.incorrect.text);
        Assert.Matches(@"^Average Time: [0-9.]+ Seconds$", scene.controller.averageTime.text);
        Assert.False(scene.controller.accuracyObject.activeSelf);
    }

    [Fact]
    public void TimedGameEndsByItselfAfterThirtySeconds()
    {
        // Started before the mode is chosen, so the elapsed time covers the whole game.
        Stopwatch watch = Stopwatch.StartNew();
        Press("RightArrow");
        Assert.StartsWith("Time Remaining", scene.controller.timerText.text);
        int[] goal = scene.RedGoal();
        // One right and one wrong code give the 50% accuracy checked at the end.
        EnterCode(goal);
        goal = scene.RedGoal();
        EnterCode(new[] { (goal[0] + 1) % 3, goal[1] });

        // The 35-second cap ends the loop even if the game never leaves Running.
        while (scene.controller.GetState() == GameController.STATE.Running && watch.Elapsed.TotalSeconds < 35)
        {
            Thread.Sleep(10);
            scene.Frame(new List<string>(), new Dictionary<string, float>());
        }

        Assert.InRange(watch.Elapsed.TotalSeconds, 30, 31);
        Assert.True(scene.controller.accuracyObject.activeSelf);
        Assert.Equal("Accuracy: 50%", scene.controller.accuracyText.text);
    }

    [Fact]
    public void TriangleGoesBackToTheStartAndCountsStartFromZero()
    {
        Press("Square");
        int[] goal = scene.RedGoal();
        EnterCode(new[] { (goal[0] + 1) % 3, goal[1] });
        Press("Enter");
        Press("Triangle");

        Assert.True(scene.controller.startScreen.activeSelf);
        Assert.False(scene.controller.endScreen.activeSelf);
        Press("Square");
        // Ending a fresh game at once shows whether the last game's wrong code was counted again.
        Press("Enter");
        Assert.Equal("Incorrect: 0", scene.controller.incorrect.text);
    }

    [Fact]
    public void EscapeRaisesQuitting()
    {
        bool quitting = false;
        Action quit = () => quitting = true;
        Application.quitting += quit;
        Press("Escape");
        // The handler is removed because the event is static and outlives this test.
        Application.quitting -= quit;

        Assert.True(quitting);
    }
}
