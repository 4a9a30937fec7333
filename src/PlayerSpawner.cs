/*
 * Lets players join and splits the screen between them. Each frame it polls every Rewired player
 * not yet active. An interact press spawns the player prefab, binds its input to that id, adds its
 * camera and redoes the layout. The spectator camera is active only while nobody has joined. The
 * audio listener eases toward the average camera position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public static PlayerSpawner Instance;

    [SerializeField]
    private GameObject specCamera;

    [SerializeField]
    private GameObject playerPrefab;

    [SerializeField]
    Transform audioListener;

    /// <summary>
    /// Joined ids. This list grows in step with playerCams, so entries share an order.
    /// </summary>
    [SerializeField]
    private List<int> activePlayerIDs = new List<int>();

    [SerializeField]
    List<Camera> playerCams = new List<Camera>();

    [Range(1, 10)]
    [SerializeField]
    private float smoothFactor;

    public int PlayerCount { get => activePlayerIDs.Count; }

    private void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
        {
            if (!activePlayerIDs.Contains(i))
            {
                if (Rewired.ReInput.players.GetPlayer(i).GetButtonDown("Interact"))
                {
                    // Every player spawns at the same fixed point.
                    PlayerProperties props = Instantiate(playerPrefab, new Vector3(0.1f, 0.52f, -0.8f), Quaternion.identity).GetComponent<PlayerProperties>();
                    props.inputController.SetPlayerID(i);
                    playerCams.Add(props.cam);
                    activePlayerIDs.Add(i);
                    SetupSplitscreen(playerCams);
                }
            }
        }

        if (PlayerCount > 0)
        {
            specCamera.SetActive(false);
        }
        else
        {
            specCamera.SetActive(true);
        }

        if (playerCams.Count > 0)
            AudioListenerFollowPlayers();
    }

    void OnGUI()
    {
        if (activePlayerIDs.Count == 0)
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(0, 0, w, h);
            style.alignment = TextAnchor.MiddleCenter;
            style.fontSize = h * 2 / 20;
            style.normal.textColor = Color.red;
            string text = string.Format("Press U to Join");
            GUI.Label(rect, text, style);
        }
    }

    /// <summary>
    /// Viewport rects are normalized with origin at bottom-left. Two players split top and bottom.
    /// With three, the first takes the full top half, the second the bottom-right and the third the
    /// bottom-left. Four use quadrants. Five or more match no branch, so no rect is changed.
    /// </summary>
    void SetupSplitscreen(List<Camera> cams)
    {
        if (cams.Count == 1)
        {
            cams[0].rect = new Rect(0, 0, 1, 1);
        } else if (cams.Count == 2)
        {
            cams[0].rect = new Rect(0, 0.5f, 1, 0.5f);
            cams[1].rect = new Rect(0, 0, 1, 0.5f);
        } else if (cams.Count == 3)
        {
            cams[0].rect = new Rect(0, 0.5f, 1f, 0.5f);
            cams[1].rect = new Rect(0.5f, 0, 0.5f, 0.5f);
            cams[2].rect = new Rect(0, 0, 0.5f, 0.5f);
        } else if (cams.Count == 4)
        {
            cams[0].rect = new Rect(0, 0.5f, 0.5f, 0.5f);
            cams[1].rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
            cams[2].rect = new Rect(0, 0, 0.5f, 0.5f);
            cams[3].rect = new Rect(0.5f, 0, 0.5f, 0.5f);
        }
    }

    private void AudioListenerFollowPlayers()
    {
        Vector3 averagedPosition = Vector3.zero;
        foreach(Camera camera in playerCams)
        {
            averagedPosition += camera.transform.position;
        }
        // Safe to divide because Update calls this only when at least one camera exists.
        averagedPosition /= playerCams.Count;

        // Scales by the frame time, so the smoothing rate does not follow frame rate.
        Vector3 smoothedPosition = Vector3.Lerp(audioListener.position, averagedPosition, smoothFactor * Time.deltaTime);
        // Example: with smoothFactor 5 at 60 fps, each frame closes about 8% of the remaining gap.
        audioListener.position = smoothedPosition;
    }
}
