/*
 * Animates the player procedurally: with horizontal input on the ground, the main body bobs
 * between two local positions. Unless a weapon is held, the hands also swing in opposite
 * directions. Without input, body and hands ease back to rest. MoveBody ends each step by flipping
 * moveHandForward, which reverses the swing in MoveHands, and by playing a footstep.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    [SerializeField]
    private PlayerProperties properties;

    [Space]
    [SerializeField]
    private float animationSpeed;

    [Space]
    [SerializeField]
    private Vector3 lhBasePos = new Vector3(-0.824f, -0.2f, 0.0f);
    [SerializeField]
    private Vector3 rhBasePos = new Vector3(0.824f, -0.2f, 0.0f);

    [Space]
    [SerializeField]
    private Vector3 basePos;
    [SerializeField]
    private Vector3 moveToPos;
    /// <summary>
    /// Step phase, 0 at basePos and 1 at moveToPos. Vector3.Lerp clamps it, so a one-frame
    /// overshoot never moves the body off that segment.
    /// </summary>
    private float movementT = 0.0f;
    private bool moveUp = true;

    private float handMovementT = 1.0f;
    [SerializeField]
    private bool moveHandForward = true;

    // Update is called once per frame
    void Update()
    {
        Vector3 move = properties.inputController.AxisRaw;

        // With input while airborne neither branch runs, so the pose freezes until landing or
        // release.
        if (move.x != 0.0f || move.z != 0.0f)
        {
            if (properties.characterController.isGrounded)
            {
                MoveBody();

                if (!properties.weaponPickupController.HasWeapon)
                    MoveHands();
            }
        }
        else
        {
            ResetBodyPosition();

            if (!properties.weaponPickupController.HasWeapon)
                ResetHandPositions();
        }
    }

    private void MoveBody()
    {
        // With animationSpeed 2, walking rises in 0.5 s and falls in about 0.17 s, since the fall
        // is three times faster; sprinting halves both.
        float speed = properties.movementController.IsSprinting ? 2.0f : 1.0f;

        if (moveUp)
            movementT += Time.deltaTime * animationSpeed * speed;
        else
            movementT -= Time.deltaTime * animationSpeed * speed * 3.0f;

        properties.mainBody.localPosition = Vector3.Lerp(basePos, moveToPos, movementT);

        if (movementT >= 1.0f)
        {
            moveUp = false;
        }
        else if (movementT <= 0.0f)
        {
            // The moveUp check makes the hand flip and footstep fire once per step rather than on
            // every frame spent at or below 0.
            if (!moveUp)
            {
                moveHandForward = !moveHandForward;

                properties.nativeAudioController.PlayAudioClip(AudioClipTypes.SNOW_FOOTSTEP);

                moveUp = true;
            }
        }
    }

    private void ResetBodyPosition()
    {
        // moveUp is kept as it is, so resuming input continues whichever half of the step was
        // under way.
        if (movementT > 0.0f)
        {
            movementT -= Time.deltaTime * animationSpeed;

            properties.mainBody.localPosition = Vector3.Lerp(basePos, moveToPos, movementT);
        }
    }

    private void MoveHands()
    {
        float speed = properties.movementController.IsSprinting ? 2.0f : 1.0f;

        // The right hand uses 1 - t, so it sits back while the left is forward, each 0.5 from its
        // base along z.
        if (moveHandForward)
            handMovementT += Time.deltaTime * animationSpeed * speed;
        else
            handMovementT -= Time.deltaTime * animationSpeed * speed;

        if (handMovementT > 1.0f)
            handMovementT = 1.0f;

        if (handMovementT < 0.0f)
            handMovementT = 0.0f;

        properties.leftHand.localPosition = Vector3.Lerp(lhBasePos - new Vector3(0.0f, 0.0f, 0.5f), lhBasePos + new Vector3(0.0f, 0.0f, 0.5f), handMovementT);
        properties.rightHand.localPosition = Vector3.Lerp(rhBasePos - new Vector3(0.0f, 0.0f, 0.5f), rhBasePos + new Vector3(0.0f, 0.0f, 0.5f), 1.0f - handMovementT);
    }

    private void ResetHandPositions()
    {
        if (properties.leftHand.localPosition != lhBasePos)
        {
            if (Vector3.Distance(properties.leftHand.localPosition, lhBasePos) > 0.01f)
            {
                // Removes dt*animationSpeed*3 of the remaining offset per frame, about 10% at 60
                // fps with speed 2, for an eased return. Both hands snap home once the left one is
                // within 0.01.
                properties.leftHand.localPosition -= (properties.leftHand.localPosition - lhBasePos) * Time.deltaTime * animationSpeed * 3.0f;
                properties.rightHand.localPosition -= (properties.rightHand.localPosition - rhBasePos) * Time.deltaTime * animationSpeed * 3.0f;
            }
            else
            {
                properties.leftHand.localPosition = lhBasePos;
                properties.rightHand.localPosition = rhBasePos;
            }
        }
    }
}
