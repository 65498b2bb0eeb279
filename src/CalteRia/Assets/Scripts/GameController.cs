/*
 * Runs a reaction drill over a 3 by 9 grid of scene objects. Each round one random goal is tinted
 * red, and a stopwatch times how long the player takes to pick it. After each pick the ground
 * flashes green or red for a second. Input code drives the class through StartGame, SelectGoal,
 * EndGame and Restart, while Update polls the shared state to light the next goal and, in timed
 * mode, ends the game after 30 seconds. Restart resets the counters and screens, so it also serves
 * as the setup run from Start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using Random = System.Random;

public class GameController : MonoBehaviour
{
    public GameObject startScreen;
    public GameObject endScreen;
    public GameObject gameOverlay;
    public GameObject accuracyObject;
    public TextMeshProUGUI accuracyText;
    public GameObject timerObject;
    public TextMeshProUGUI timerText;

    public GameObject[] topRow =  new GameObject[9];
    public GameObject[] middleRow = new GameObject[9];
    public GameObject[] bottomRow = new GameObject[9];
    
    /// <summary>
    /// Indexed [row, column]. Rows 0 to 2 come from topRow, middleRow and bottomRow, and columns 0
    /// to 8 from each row's index; Start fills it.
    /// </summary>
    public GameObject[,] goals = new GameObject[3,9];
    

    public TextMeshProUGUI correct;
    public TextMeshProUGUI incorrect;
    public TextMeshProUGUI averageTime;

    /// <summary>
    /// False means Update picks and lights a new goal on its next running frame.
    /// </summary>
    private bool goalSelected = false;
    private int[] selectedGoal;
    
    public GameObject ground;
    private Material groundMaterial;
    private Material redMaterial;
    private Material greenMaterial;
    private Material woodMaterial;
    private Material pvcMaterial;
    private int numCorrect = 0;
    private int numIncorrect = 0;
    private long avgTime = 0;
    

    /// <summary>
    /// Times the current round from the moment a goal is lit until it is hit; each hit appends its
    /// milliseconds to timers.
    /// </summary>
    public Stopwatch stopwatch = new Stopwatch();
    public List<long> timers = new List<long>();

    /// <summary>
    /// Currently lit goal as {row, column}; Restart passes it to SetColor, so it must still name
    /// the lit goal when Restart runs.
    /// </summary>
    private int[] randomGoal = new int[2];

    /// <summary>
    /// Restarted by every pick; once it passes one second, Update puts the normal ground material
    /// back.
    /// </summary>
    private Stopwatch indicator = new Stopwatch();
    private Stopwatch gameTimer = new Stopwatch();

    public enum STATE
    {
        Start, Running, End
    };

    public enum MODE
    {
        Unlimited, Timed
    }
    public STATE gameState = STATE.Start;
    private MODE gameMode;
    void Start ()
    {
        woodMaterial = Resources.Load<Material>("Wood");
        pvcMaterial = Resources.Load<Material>("PVC");
        groundMaterial = Resources.Load<Material>("Ground");
        redMaterial = Resources.Load<Material>("Red");
        greenMaterial = Resources.Load<Material>("Green");

        for (int i = 0; i < topRow.Length; i++)
        {
            goals[0, i] = topRow[i];
        }
        
        for (int i = 0; i < middleRow.Length; i++)
        {
            goals[1, i] = middleRow[i];
        }
        
        for (int i = 0; i < bottomRow.Length; i++)
        {
            goals[2, i] = bottomRow[i];
        }
        Restart();

    }

    // Update is called once per frame
    void Update() 
    {
        if (gameState == STATE.Running)
        {
            if (gameMode == MODE.Timed)
            {
                // Shows whole seconds left, truncated: after 12.4 s this shows 17.
                timerText.text = "Time Remaining " + ((int)(30 - gameTimer.ElapsedMilliseconds / 1000d)).ToString();
                if (gameTimer.ElapsedMilliseconds / 1000d >= 30)
                {
                    EndGame();
                }
            }
            
            
            if (indicator.ElapsedMilliseconds > 1000)
            {
                ground.GetComponent<Renderer>().material = groundMaterial;
            }
            // Runs on the first running frame and again after each correct pick, which clears
            // goalSelected.
            if (!goalSelected)
            {
                randomGoal = GetRandomGoal();
                SetColor(randomGoal, "Red");
                goalSelected = true;
                stopwatch.Restart();
            }

        }
    }

    public void SelectGoal(int grid, int column, int row)
    {
        // Each of the three grids holds three columns, so grid 2, column 1 becomes column 7 of the
        // 9-wide goals array.
        column += grid * 3;
        selectedGoal = new [] {row,column};

        // A wrong pick leaves the goal lit and the round's stopwatch running.
        if (row == randomGoal[0] && column == randomGoal[1])
        {
            SetColor(randomGoal, "Original");
            goalSelected = false;
            ground.GetComponent<Renderer>().material = greenMaterial;
            stopwatch.Stop();
            timers.Add(stopwatch.ElapsedMilliseconds);
            numCorrect++;
        }
        else
        {
            ground.GetComponent<Renderer>().material = redMaterial;
            numIncorrect++;
        }

        indicator.Restart();
    }

    private void SetColor(int[] goal, String color)
    {
        GameObject target = goals[goal[0], goal[1]];
        target.GetComponent<Renderer>().material = woodMaterial;
        // Every call first reverts to wood. "Red" then tints it, while "Original" swaps in PVC for
        // cones and leaves cubes, hybrids and other tags on wood.
        if (color.Equals("Red"))
        {
            target.GetComponent<Renderer>().material.color = new Color(255,0,0);
        }
        else if (color.Equals("Original"))
        {
            if (target.CompareTag("Cone"))
            {
                target.GetComponent<Renderer>().material = pvcMaterial;
            } 

            if (target.CompareTag("Cube") || target.CompareTag("Hybrid"))
            {
                target.GetComponent<Renderer>().material = woodMaterial;
            }
        }
    }

    private double GetRandomNumber()
    {
        return new Random().Next(200, 5000);
    }

    private int[] GetRandomGoal()
    {
        // Next(0, 27) yields 0 to 26; for example 20 gives column 2 and row 2, an entry of
        // bottomRow.
        int randomNumber = new Random().Next(0, 27);

        int column = randomNumber % 9;
        int row = (randomNumber - column) / 9;
        
        return new [] {row, column};
    }

    public void StartGame(MODE gameMode)
    {
        this.gameMode = gameMode;
        gameState = STATE.Running;
        
        if (gameMode == MODE.Timed)
        {
            timerObject.SetActive(true);
            gameTimer.Restart();
        }
        else
        {
            timerObject.SetActive(false);
        }
        startScreen.SetActive(false);
        gameOverlay.SetActive(true);
        
    }

    public void Restart()
    {
        endScreen.SetActive(false);
        startScreen.SetActive(true);
        gameOverlay.SetActive(false);
        // Must run before randomGoal is cleared below, so the goal lit in the last game gets its
        // material back; on the first call from Start it resets goals[0,0].
        SetColor(randomGoal, "Original");
        timers = new List<long>();
        numCorrect = 0;
        numIncorrect = 0;
        avgTime = 0;
        stopwatch = new Stopwatch();
        ground.GetComponent<Renderer>().material = groundMaterial;
        goalSelected = false;
        randomGoal = new int[2];
        gameState = STATE.Start;
    }
    public void EndGame()
    {
        gameState = STATE.End;
        // Averages the hit times in milliseconds; with no hits avgTime stays 0.
        foreach (var time in timers)
        {
            avgTime += time;
        }

        if (timers.Count > 0)
        {
            avgTime /= timers.Count;
        }

        double avg = (double)avgTime / 1000;

        // Percentage truncated to two decimals: 7 correct and 3 incorrect gives 0.7 * 10000 =
        // 7000, then 7000 / 100 = 70.
        double accuracy = (int)(((double)numCorrect / (numCorrect + numIncorrect)) * 10000) / 100d;

        accuracyText.text = "Accuracy: " + accuracy + "%";
        correct.text = "Correct: " + numCorrect;
        incorrect.text = "Incorrect: " + numIncorrect;
        averageTime.text = "Average Time: " + avg + " Seconds";
        gameOverlay.SetActive(false);
        endScreen.SetActive(true);
        // Accuracy is shown only for timed games.
        accuracyObject.SetActive(!gameMode.Equals(MODE.Unlimited));
    }

    public STATE GetState()
    {
        return gameState;
    }

}
