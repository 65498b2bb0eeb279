/*
 * Reads gamepad and keyboard buttons each frame and turns them into GameController calls,
 * depending on the controller's state: buttons start a game in either mode, end it, restart it or
 * quit. While a game runs, d-pad presses are edge-detected and turned into the letters U, D, L or
 * R, which are collected three at a time. Each full three-letter sequence is mapped to a grid,
 * column and row and passed to SelectGoal.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private float dpadX;
    private float dpadY;

    private bool stateY = false;
    private bool prevStateY = false;
    private bool stateX = false;
    private bool prevStateX = false;
    
    /// <summary>
    /// Holds up to three direction letters of the sequence being entered; Circle clears it.
    /// </summary>
    private string keyStroke = "";
    private string prevStroke = "";

    public GameController controller;
    

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (controller.GetState() == GameController.STATE.Start)
        {
            // Buttons are read on release: Square or LeftArrow picks Unlimited mode, and Circle or
            // RightArrow picks Timed.
            bool squarePressed = Input.GetButtonUp("Square") || Input.GetButtonUp("LeftArrow");
            bool circlePressed = Input.GetButtonUp("Circle") || Input.GetButtonUp("RightArrow");
            if (squarePressed)
            {
                controller.StartGame(GameController.MODE.Unlimited);
            }
            else if (circlePressed)
            {
                controller.StartGame(GameController.MODE.Timed);
            }
        }
        else if (controller.GetState() == GameController.STATE.Running)
        {
            if (Input.GetButtonDown("Options") || Input.GetButtonDown("Enter"))
            {
                controller.EndGame();
            }

            if (Input.GetButtonDown("Circle"))
            {
                keyStroke = "";
            }

                // Passes magnitudes only: UpdateStates decides whether a direction was newly
                // pressed this frame, then ProcessInput reads the sign.
                UpdateStates(Math.Abs(Input.GetAxis("DPAD_X")), Math.Abs(Input.GetAxis("DPAD_Y")));
                ProcessInput();   
        }
        else if (controller.GetState() == GameController.STATE.End)
        {
            if (Input.GetButtonDown("Triangle"))
            {
                controller.Restart();
            }
        }

        if (Input.GetButtonDown("Share") || Input.GetButtonDown("Escape"))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Latches each axis so a held press counts once: the state is true only on the frame the
    /// magnitude rises above 0.2, and the latch frees only once it drops below 0.2 again.
    /// </summary>
    private void UpdateStates(float xInput, float yInput)
    {
        stateX = false;
        stateY = false;
        
        if (prevStateX == false)
        {
            if (xInput > 0.2)
            {
                stateX = true;
                prevStateX = true;
            }
        }
        else
        {
            if (xInput < 0.2)
            {
                prevStateX = false;
            }
        }

        if (prevStateY == false)
        {
            if (yInput > 0.2)
            {
                stateY = true;
                prevStateY = true;
            }
        }
        else
        {
            if (yInput < 0.2)
            {
                prevStateY = false;
            }
        }
    }

    private void ProcessInput()
    {
        float xInput = Input.GetAxis("DPAD_X");
        float yInput = Input.GetAxis("DPAD_Y");

        // If both axes fire in the same frame, the horizontal one wins and the vertical press is
        // dropped.
        if (stateX)
        {
            if (xInput > 0)
            {
                AddStroke("R");
            }
            else if (xInput < 0)
            {
                AddStroke("L");
            }
        }else if (stateY)
        {
            if (yInput > 0)
            {
                AddStroke("U");
            }
            else if (yInput < 0)
            {
                AddStroke("D");
            }
        }
    }

    private void AddStroke(String stroke)
    {
        if (keyStroke.Length < 3)
        {
            keyStroke += stroke;
        }

        // ProcessGoal reads keyStroke, so it must run before the string is cleared.
        if (keyStroke.Length == 3)
        {
            prevStroke = keyStroke;
            ProcessGoal();
            keyStroke = "";
        }
    }

    /// <summary>
    /// Letter one picks the grid and letter two the column (L is 0, U or D is 1, R is 2), and
    /// letter three picks the row (U is 0, L or R is 1, D is 2). For example "RUD" gives grid 2,
    /// column 1, row 2, which SelectGoal turns into goals[2, 7].
    /// </summary>
    private void ProcessGoal()
    {
        int grid = 0;
        int column = 0;
        int row = 0;

        if (keyStroke[0] == 'U' || keyStroke[0] == 'D')
        {
            grid = 1;
        }else if (keyStroke[0] == 'R')
        {
            grid = 2;
        }
        else
        {
            grid = 0;
        }
        
        

        if (keyStroke[1] == 'U' || keyStroke[1] == 'D')
        {
            column = 1;
        }else if (keyStroke[1] == 'R')
        {
            column = 2;
        }
        else
        {
            column = 0;
        }

        if (keyStroke[2] == 'L' || keyStroke[2] == 'R')
        {
            row = 1;
        }else if (keyStroke[2] == 'D')
        {
            row = 2;
        }
        else
        {
            row = 0;
        }
        controller.SelectGoal(grid, column, row);
    }
}
