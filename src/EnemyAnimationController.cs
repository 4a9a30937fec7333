/*
 * Animates an enemy's walk procedurally in the same style as the player: a body bob between
 * basePos and moveToPos, opposite hand swings, and an ease back to rest when standing. Walking is
 * detected from how far the character moved since the previous frame, not from input. Hands are
 * skipped while EnemyMovementController reports a held present, since that controller places them
 * itself.
 */
using UnityEngine;

public class EnemyAnimationController : MonoBehaviour
{
    [SerializeField]
    private EnemyProperties properties;

    [Space]
    [SerializeField]
    private float animationSpeed;
    [SerializeField]
    private float handAnimationSpeed;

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
    private Vector3 previousPosition;
    private float movementT = 0.0f;
    private bool moveUp = true;

    private float handMovementT = 1.0f;
    private bool moveHandForward = true;

    // Update is called once per frame
    void Update()
    {
        // Only direction matters here. A vertical-only change, such as falling straight down, has
        // zero x and z and counts as standing.
        Vector3 move = (previousPosition - properties.characterController.transform.position).normalized;

        // Any horizontal drift counts as walking, including the first frame after spawn while
        // previousPosition is still zero.
        if (move.x != 0.0f || move.z != 0.0f)
        {
            MoveBody();

            if (!properties.enemyMovementController.holdingPresent)
                MoveHands();
        }
        else
        {
            ResetBodyPosition();

            if (!properties.enemyMovementController.holdingPresent)
                ResetHandPositions();
        }

        // Must run after the check above, so the next frame compares against this frame's
        // position.
        previousPosition = properties.characterController.transform.position;
    }

    private void MoveBody()
    {

        // Unlike the player, there is no sprint factor and no grounded check. Rising takes
        // 1/animationSpeed seconds and falling a third of that.
        if (moveUp)
            movementT += Time.deltaTime * animationSpeed;
        else
            movementT -= Time.deltaTime * animationSpeed * 3.0f;

        properties.mainBody.localPosition = Vector3.Lerp(basePos, moveToPos, movementT);

        if (movementT >= 1.0f)
        {
            // Hands reverse at the top of each bob while the footstep plays at the bottom; the
            // moveUp checks make each fire once per cycle.
            if (moveUp)
            {
                moveHandForward = !moveHandForward;
                moveUp = false;
            }
        }
        else if (movementT <= 0.0f)
        {
            if (!moveUp)
            {
                moveUp = true;
                properties.nativeAudioController.PlayAudioClip(AudioClipTypes.SNOW_FOOTSTEP);
            }
        }
    }

    private void ResetBodyPosition()
    {
        if (movementT > 0.0f)
        {
            movementT -= Time.deltaTime * animationSpeed;

            properties.mainBody.localPosition = Vector3.Lerp(basePos, moveToPos, movementT);
        }
    }

    private void MoveHands()
    {
        // The hand swing uses animationSpeed, while the return to rest below uses
        // handAnimationSpeed.
        if (moveHandForward)
            handMovementT += Time.deltaTime * animationSpeed;
        else
            handMovementT -= Time.deltaTime * animationSpeed;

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
                // Eases each hand by dt*handAnimationSpeed*3 of its remaining offset per frame,
                // snapping both once the left is within 0.01.
                properties.leftHand.localPosition -= (properties.leftHand.localPosition - lhBasePos) * Time.deltaTime * handAnimationSpeed * 3.0f;
                properties.rightHand.localPosition -= (properties.rightHand.localPosition - rhBasePos) * Time.deltaTime * handAnimationSpeed * 3.0f;
            }
            else
            {
                properties.leftHand.localPosition = lhBasePos;
                properties.rightHand.localPosition = rhBasePos;
            }
        }
    }
}
