/*
 * Shows the end-of-level screen, which either offers to launch the next application of the episode
 * or offers only Quit. Start works out where that application should be, fills in the texts and
 * picks which button to use. Update then fades the canvas in and unlocks that button once the fade
 * is complete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;

public class EndOfLevel : MonoBehaviour
{
    public string episodeName = "";
    public string currentLevelName;
    public string nextApplication;
    private string nextApplicationFilepath;
    public CanvasGroup canvasGroup;
    public Text titleText;
    public Text instructionsText;
    public Text openNextApplicationButtonText;
    private Button button;
    public Button openNextApplicationButton;
    public Button quitButton;
    public float fadeRate = 1f;

    void Start()
    {
        // Unlocks the cursor so the mouse can reach the end screen's buttons.
        Screen.lockCursor = false;

        if (!string.IsNullOrEmpty(nextApplication))
        {
            string filename = string.Empty;

            // Walks two folders up from the data folder, e.g. "X/Game/Game_Data" gives "X", so the
            // next application is looked for beside this game's own folder.
            string enginePath = Directory.GetParent(Directory.GetParent(Application.dataPath).FullName).FullName;
            nextApplicationFilepath = enginePath + '/' + nextApplication;

            bool isFileFound = false;

            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                filename = nextApplication + ".exe";
                nextApplicationFilepath += '/' + filename;
                isFileFound = File.Exists(nextApplicationFilepath);
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                filename = nextApplication + ".app";
                nextApplicationFilepath += ".app";
                // A .app is a bundle directory, so its presence is checked through its Contents
                // folder and not with File.Exists.
                isFileFound = Directory.Exists(nextApplicationFilepath + "/Contents");
            }

            // On platforms other than Windows and macOS, isFileFound stays false and filename
            // stays empty, so the not-found branch runs.
            if (isFileFound)
            {
                instructionsText.text = "Continue to next level in the episode by clicking 'Open " + filename + "'.";
                openNextApplicationButtonText.text = "Open " + filename;
                button = openNextApplicationButton;
            }
            else
            {
                instructionsText.text = filename + " cannot be found. It has most likely been moved from its original folder. You can locate " + filename + " and launch it manually by double-clicking it.";
                button = quitButton;
                // The open button is hidden, so Quit takes over its place on screen.
                quitButton.transform.position = openNextApplicationButton.transform.position;
                openNextApplicationButton.gameObject.SetActive(false);
            }
        }
        else
        {
            instructionsText.text = episodeName + " complete! Click 'Quit' to exit this application.";
            button = quitButton;
            quitButton.transform.position = openNextApplicationButton.transform.position;
            openNextApplicationButton.gameObject.SetActive(false);
        }

        titleText.text = "END OF " + currentLevelName.ToUpper();
        canvasGroup.alpha = 0f;
        // The chosen button stays unclickable until Update has finished the fade-in.
        button.interactable = false;
    }

    void Update()
    {
        // With the default fadeRate of 1, alpha goes from 0 to 1 in about one second.
        canvasGroup.alpha += fadeRate * Time.deltaTime;

        if (canvasGroup.alpha >= 1f)
        {
            canvasGroup.alpha = 1f;
            button.interactable = true;
            // Turning the component off stops Update once the screen is fully shown.
            enabled = false;
        }
    }

    public void OpenNextApplication()
    {
        // On macOS this path is the .app bundle. The current game quits straight after the launch
        // request.
        Process.Start(nextApplicationFilepath);
        Application.Quit();
    }

    public void QuitApplication()
    {
        Application.Quit();
    }
}
