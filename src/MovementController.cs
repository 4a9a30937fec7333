/*
 * Moves a player's CharacterController from input, relative to the main body's facing, with a
 * sprint toggle and a jump. On the ground it moves directly along the input. Off the ground it
 * coasts on the momentum captured at takeoff or at the ledge, while jumpVelocity falls by the
 * deceleration rate. Sprint doubles speed and draws on a two-second budget that refills at a
 * quarter of its drain rate. Sprint also cancels after 0.3 s without input.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class MovementController : MonoBehaviour
{
    [SerializeField]
    private PlayerProperties properties;

    /// <summary>
    /// Downward acceleration in the air: units per second taken off jumpVelocity each second.
    /// </summary>
    [SerializeField]
    private float jumpDecelerationRate = 3;

    [SerializeField]
    private float jumpPower = 3;

    [SpaceAttribute]
    [SerializeField]
    private float playerSpeed;

    [SerializeField]
    private Vector3 movementVelocity;

    [SpaceAttribute]
    [SerializeField]
    private float jumpVelocity;
    /// <summary>
    /// Velocity used while airborne. Only its x and z parts are applied, and y comes from
    /// jumpVelocity.
    /// </summary>
    [SerializeField]
    private Vector3 jumpMomentum;


    /// <summary>
    /// Sprint budget in seconds. Example: a full 2 s budget empties after 2 s of sprinting and
    /// takes 8 s to refill.
    /// </summary>
    [SpaceAttribute]
    float sprintDisableTimer;
    float sprintDisableTime = 2f;
    /// <summary>
    /// Time allowed with no input before sprint cancels itself.
    /// </summary>
    float sprintIdleDisableTimer;
    float sprintIdleDisableTime = 0.3f;
    bool isSprinting = false;

    Vector3 previousPosition;
    public bool IsSprinting { get { return isSprinting; } }

    void Start()
    {
        sprintIdleDisableTimer = sprintIdleDisableTime;
        sprintDisableTimer = sprintDisableTime;
    }

    void Update()
    {
        Vector3 playerDirectionRaw = properties.inputController.AxisRaw;
        Vector3 playerDirection = properties.mainBody.transform.TransformDirection(playerDirectionRaw);
        // jumpVelocity is folded into the direction before it is clamped to unit length, so ground
        // moves share one vector with the vertical term and partial tilt keeps its smaller speed.
        playerDirection = Vector3.ClampMagnitude(new Vector3(playerDirection.x, jumpVelocity, playerDirection.z), 1);

        // Velocity measured from the actual position change, so it reflects collisions. It feeds
        // jumpMomentum when walking off a ledge.
        movementVelocity = (transform.position - previousPosition) / Time.deltaTime;
        previousPosition = transform.position;


        // A press toggles sprint, so a second press ends it early.
        if (properties.inputController.SprintButton)
            isSprinting = !isSprinting;

        if (isSprinting)
        {
            if(playerDirectionRaw == Vector3.zero)
            {
                sprintIdleDisableTimer -= Time.deltaTime;
                if(sprintIdleDisableTimer <= 0)
                {
                    isSprinting = false;
                    sprintIdleDisableTimer = sprintIdleDisableTime;
                }
            }
            else
                sprintIdleDisableTimer = sprintIdleDisableTime;

            sprintDisableTimer -= Time.deltaTime;
            if(sprintDisableTimer <= 0)
            {
                isSprinting = false;
                sprintIdleDisableTimer = sprintIdleDisableTime;
            }
        }
        else
        {
            // Refills at a quarter of the drain rate and caps at the full budget.
            if (sprintDisableTimer < sprintDisableTime)
                sprintDisableTimer += Time.deltaTime / 4f;
            else  sprintDisableTimer = sprintDisableTime;
        }


            if (properties.characterController.isGrounded)
        {
            if(isSprinting)
                properties.characterController.Move(playerDirection * Time.deltaTime * playerSpeed * 2);
            else
                properties.characterController.Move(playerDirection * Time.deltaTime * playerSpeed);


            if (properties.inputController.JumpButton)
            {
                if(isSprinting)
                    jumpMomentum = playerDirection * playerSpeed * 2;
                else
                    jumpMomentum = playerDirection * playerSpeed;

                // The new upward term enters the clamped direction on the next frame's grounded
                // move, which lifts the controller off the ground.
                jumpVelocity = jumpPower;
            }
            else if (jumpVelocity < 0)
            {
                // Landing resets the fall speed to a small negative value, so the next fall starts
                // near zero and this branch keeps running on each grounded frame.
                jumpVelocity = -0.01f;
                // Walking keeps the momentum current, so a step off a ledge carries the walking motion.
                jumpMomentum = movementVelocity;
            }
        }
        else
        {
            // Gravity is applied before the move, so each airborne frame falls a little faster
            // than the last.
            jumpVelocity -= Time.deltaTime * jumpDecelerationRate;
            properties.characterController.Move(new Vector3(jumpMomentum.x, jumpVelocity, jumpMomentum.z) * Time.deltaTime);
        }
    }
}
