/*
 * Pauses and resumes the game as a whole, covering the music, Android native sounds, the time
 * scale, and a centred "Paused" label.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public static PauseMenu Instance;

    [SerializeField]
    private bool gamePaused;

    private void Awake()
    {
        Instance = this;
    }

    public void PauseGame(bool pause)
    {
        if (pause)
        {
            ANAMusic.pauseAll();
            AndroidNativeAudio.pauseAll();
            // A time scale of zero stops everything driven by scaled deltaTime, while OnGUI still
            // draws the label.
            Time.timeScale = 0;
            gamePaused = true;
        }
        else
        {
            ANAMusic.resumeAll();
            AndroidNativeAudio.resumeAll();
            Time.timeScale = 1;
            gamePaused = false;
        }
    }

    void OnGUI()
    {
        if (gamePaused)
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(0, 0, w, h);
            style.alignment = TextAnchor.MiddleCenter;
            // Font is a tenth of screen height. Example: 1080 px gives 108.
            style.fontSize = h * 2 / 20;
            style.normal.textColor = Color.blue;
            string text = string.Format("Paused");
            GUI.Label(rect, text, style);
        }
    }
}
