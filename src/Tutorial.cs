/*
 * Runs a numbered tutorial in which index holds the current step, with -1 meaning not started.
 * ShowNextStep loads the tutorial lines once and advances by one step; ShowStep shows that step's
 * text and, depending on the step, pauses time or toggles parts of the GUI. In Update the Fire1
 * button resumes play or advances, depending on the step, while step 0 waits for the
 * ShootingController's Moved event. Step 11 closes the tutorial and records that it was watched.
 */
using System;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public XMenuLabel[] labels;

    public GameObject virtualPad;
    public InGameGUIController guiController;

    public GameObject pauseMenu;

    private string[] text;

    private ShootingController controller;

    private static Tutorial instance;
    public static Tutorial Instance
    {
        get
        {
            return instance;
        }
    }

    public bool Active
    {
        get
        {
            return gameObject.active;
        }
        set
        {
            // Activating enables only this object; deactivating hides its whole hierarchy and
            // rewinds index to -1.
            if (value)
            {
                gameObject.active = value;
            }
            else
            {
                gameObject.SetActiveRecursively(false);
                index = -1;
            }
        }
    }

    private int index = -1;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Input is ignored while the pause menu is open.
        if (pauseMenu.active)
        {
            return;
        }
        
        if (Input.GetButtonDown("Fire1"))
        {
            // Steps 1-4 and 7 wait for a tap to resume play and hide the label; steps 5 and 6
            // advance at once.
            switch (index)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 7:
                    Time.timeScale = 1.0f;
                    labels[0].gameObject.SetActiveRecursively(false);
                    break;
                case 5:
                case 6:
                    ShowNextStep();
                    break;
            }

            // Steps 8 to 10 each advance on a tap, and step 11 ends the tutorial.
            if (index >= 8 && index < 11)
            {
                ShowNextStep();
            }
            else if (index == 11)
            {
                Time.timeScale = 1.0f;
                gameObject.SetActiveRecursively(false);
                DragonDefenderGameData.Instance.didWatchTutorial = true;
                index = -1;
            }
        }
    }

    public void ShowNextStep()
    {
        if (text == null)
        {
            text = GameDictionary.GetLines(DictKey.Tutorial);
        }
        ShowStep(index + 1);
    }

    public void ShowStep(int index)
    {
        Debug.Log("show step: " + index);
        // Any step other than the next one is ignored, so steps cannot be skipped or repeated; the
        // parameter shadows the field.
        if (index == this.index + 1)
        {
            this.index = index;
        }
        else
        {
            return;
        }

        // ShowNextStep fills text; a step past the last line keeps the previous text.
        if (index < text.Length)
        {
            labels[0].Text = text[index];
        }
        if (index != 10)
        {
            labels[0].gameObject.SetActiveRecursively(true);
        }

        switch (index)
        {
            case 0:
                Init();
                virtualPad.SetActiveRecursively(true);
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                // Steps 1-5 freeze time until the player taps; step 3 also enables the shoot
                // button, and step 1 hides the virtual pad.
                Time.timeScale = 0.0f;
                if (index == 3)
                {
                    guiController.EnableShootButton(true);
                }
                if (index == 1)
                {
                    virtualPad.SetActiveRecursively(false);
                }
                break;
            case 8:
                Time.timeScale = 0.0f;
                break;
            case 10:
                // Step 10 swaps the main label for labels 1-3 and shows the multi bar; step 11
                // hides them again.
                labels[0].gameObject.SetActiveRecursively(false);
                labels[1].gameObject.SetActiveRecursively(true);
                labels[2].gameObject.SetActiveRecursively(true);
                labels[3].gameObject.SetActiveRecursively(true);
                guiController.EnableMultiBar(true);
                break;
            case 11:
                labels[1].gameObject.SetActiveRecursively(false);
                labels[2].gameObject.SetActiveRecursively(false);
                labels[3].gameObject.SetActiveRecursively(false);
                break;
        }
    }
    
    private void Init()
    {
        // Subscribes to Moved only once, however often step 0 runs.
        if (controller == null)
        {
            controller = FindObjectOfType(typeof(ShootingController)) as ShootingController;
            controller.Moved += HandleControllerMoved;
        }
        labels[0].gameObject.SetActiveRecursively(true);
    }

    void HandleControllerMoved(object sender, System.EventArgs e)
    {
        // Only movement during step 0 counts: it resumes time, initialises the head and moves on
        // to step 1.
        if (index != 0)
        {
            return;
        }
        Time.timeScale = 1.0f;
        Quests.Head.Init();
        ShowNextStep();
    }
}
