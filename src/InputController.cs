/*
 * Wraps one Rewired player, chosen by playerId, and turns its actions into the movement vectors
 * and button states the player's other components read. Axis values under the deadzone become
 * zero. Partial tilt is scaled down, and only full deflection passes through unchanged. Press
 * properties are true only on the frame the button goes down, while the Hold properties stay true
 * as long as it is held. The integer constants are the Rewired action ids being queried.
 */
using UnityEngine;
using Rewired;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// Action ids passed to Rewired. Each must match the id of the intended action in the Rewired
    /// setup.
    /// </summary>
    private const int horizontalAction = 0;
    private const int verticalAction = 1;
    private const int jumpAction = 2;
    private const int sprintAction = 3;
    private const int interactAction = 4;
    private const int shootAction = 5;
    private const int mousePositionXAction = 6;
    private const int mousePositionYAction = 7;
    private const int zoomAction = 8;
    private const int holdPositionAction = 9;
    private const int menuAction = 10;

    [SerializeField]
    private float deadzone = 0.1f;

    public Vector3 Axis
    {
        get 
        {
            float xInput = player.GetAxis(horizontalAction);
            float yInput = player.GetAxis(verticalAction);

            // Example: 0.05 becomes 0, 0.5 becomes 0.1 and 1 stays 1, so partial tilt moves at a
            // fifth of the speed.
            if (Mathf.Abs(xInput) < deadzone)
                xInput = 0;
            else if (Mathf.Abs(xInput) < 1)
                xInput *= 0.2f;
            if (Mathf.Abs(yInput) < deadzone)
                yInput = 0;
            else if (Mathf.Abs(yInput) < 1)
                yInput *= 0.2f;

            // Input lies on the ground plane: stick X maps to world-style X and stick Y to Z.
            return new Vector3(xInput, 0, yInput); 
        }
    }

    /// <summary>
    /// Same deadzone and scaling, applied to Rewired's raw axis values.
    /// </summary>
    public Vector3 AxisRaw
    {
        get
        {
            float xInput = player.GetAxisRaw(horizontalAction);
            float yInput = player.GetAxisRaw(verticalAction);
            
            if (Mathf.Abs(xInput) < deadzone)
                xInput = 0;
            else if (Mathf.Abs(xInput) < 1)
                xInput *= 0.2f;
            if (Mathf.Abs(yInput) < deadzone)
                yInput = 0;
            else if (Mathf.Abs(yInput) < 1)
                yInput *= 0.2f;
            
            return new Vector3(xInput, 0, yInput);
        }
    }

    public Vector3 MousePosition
    {
        get
        {
            // Pointer axes use half scaling for partial values, so 0.5 becomes 0.25.
            float xInput = player.GetAxisRaw(mousePositionXAction);
            float yInput = player.GetAxisRaw(mousePositionYAction);
            
            if (Mathf.Abs(xInput) < deadzone)
                xInput = 0;
            else if (Mathf.Abs(xInput) < 1)
                xInput *= 0.5f;
            if (Mathf.Abs(yInput) < deadzone)
                yInput = 0;
            else if (Mathf.Abs(yInput) < 1)
                yInput *= 0.5f;

            return new Vector3(xInput, yInput, 0);
        }
    }

    public bool JumpButton
    {
        get { return player.GetButtonDown(jumpAction); }
    }

    public bool SprintButton
    {
        get { return player.GetButtonDown(sprintAction); }
    }

    public bool InteractButton
    {
        get { return player.GetButtonDown(interactAction); }
    }

    public bool InteractButtonHold
    {
        get { return player.GetButton(interactAction); }
    }

    public bool ShootButton
    {
        get { return player.GetButtonDown(shootAction); }
    }

    public bool ZoomButtonHold
    {
        get { return player.GetButton(zoomAction); }
    }

    public bool HoldPositionButtonHold
    {
        get { return player.GetButton(holdPositionAction); }
    }

    public bool MenuButton
    {
        get { return player.GetButtonDown(menuAction); }
    }

    Player player;

    [SerializeField]
    private int playerId;

    /// <summary>
    /// Binds the serialized id. A spawned player is rebound later through SetPlayerID.
    /// </summary>
    void Awake()
    {
        player = ReInput.players.GetPlayer(playerId);
    }


    /// <summary>
    /// Updates both the stored id and the cached player, because Awake has already bound the
    /// serialized id.
    /// </summary>
    public void SetPlayerID(int ID)
    {
        playerId = ID; 
        player = ReInput.players.GetPlayer(ID);
    }
}
