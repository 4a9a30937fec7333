/*
 * Drives an enemy that walks along its facing, picks up a present and carries it back. Without a
 * present it looks first for a loose present, then for a present zone that hands out a pooled one;
 * either grab turns the enemy 180 degrees. Reaching the end zone disables the enemy, and OnDisable
 * then consumes the present and reports a lost life. Dying instead drops the present for others to
 * collect. OnEnable clears state so that pooled instances start empty-handed.
 */
using UnityEngine;

public class EnemyMovementController : MonoBehaviour
{
    [SerializeField]
    private EnemyProperties properties;

    [SerializeField]
    private Vector3 lhBasePos = new Vector3(-0.824f, -0.2f, 0.0f);
    [SerializeField]
    private Vector3 rhBasePos = new Vector3(0.824f, -0.2f, 0.0f);
    [SerializeField]
    private Vector3 presentBasePos;
    [SerializeField]
    private Transform presentHoldPosition;

    [SerializeField]
    private float movementSpeed;
    [SerializeField]
    private float jumpVelocity;
    [SerializeField]
    private float jumpDecelerationRate = 3.0f;

    public bool holdingPresent = false;

    private bool animateGrabbingPresent = false;
    private bool onTheWayBack = false;
    private float animationT = 0.0f;
    [SerializeField]
    private PresentProperties present;
    private bool disablePresent = false;
    private Vector3 lBasePos;
    private Vector3 rBasePos;

    void OnEnable()
    {
        present = null;
        holdingPresent = false;
        disablePresent = false;
    }

    private void OnDisable()
    {
        // disablePresent, set only by DetectEndZone, chooses between consuming the present and
        // leaving it on the ground.
        if (holdingPresent && present != null)
        {
            if (disablePresent)
                DisablePresent();
            else
                DropPresent();
        }

        // Runs on every disable, whether the cause is the end zone or death.
        properties.uecDelegate?.Invoke();
    }

    // Update is called once per frame
    void Update()
    {
        if (properties.healthStatus.health == 0)
            return;

        // The present and both hands are pinned every frame, so they follow the enemy's movement
        // and turns.
        if (holdingPresent)
        {
            present.transform.position = presentHoldPosition.transform.position;
            properties.leftHand.position = present.leftHandGrabPoint.position;
            properties.rightHand.position = present.rightHandGrabPoint.position;
        }

        // Uses last frame's jumpVelocity, which is -1 on the ground. With a level forward, the
        // direction is (fx, -1, fz) normalized: about 0.71 of movementSpeed forward and the same
        // downward, keeping the controller pressed to the ground.
        Vector3 move = new Vector3(transform.forward.x, jumpVelocity, transform.forward.z).normalized;

        if (properties.characterController.isGrounded)
        {
            jumpVelocity = -1.0f;

            properties.characterController.Move(move * Time.deltaTime * movementSpeed);
        }
        else
        {
            // In the air only vertical motion applies, and falling speed grows by
            // jumpDecelerationRate per second; with rate 3, the value goes from -1 to -4 after one
            // second.
            jumpVelocity -= Time.deltaTime * jumpDecelerationRate;

            properties.characterController.Move(new Vector3(0.0f, jumpVelocity, 0.0f) * Time.deltaTime);
        }

        if (!holdingPresent)
        {
            // A loose present takes priority; a zone is only checked if none overlaps.
            if (!DetectPresents())
                DetectPresentZone();
        }
        else
        {
            DetectEndZone();
        }
    }

    private void AnimateGrabbingPresents()
    {
        if (onTheWayBack)
        {
            if (animationT >= 1.0f)
            {
                animateGrabbingPresent = false;
                holdingPresent = true;
                present.transform.parent = presentHoldPosition;
                transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                onTheWayBack = false;
                animationT = 0.0f;
            }

            present.transform.position = Vector3.Lerp(presentBasePos, presentHoldPosition.position, animationT);

            animationT += Time.deltaTime;
        }
        else
        {
            properties.leftHand.position = Vector3.Lerp(lBasePos, present.leftHandGrabPoint.position, animationT);
            properties.rightHand.position = Vector3.Lerp(rBasePos, present.rightHandGrabPoint.position, animationT);

            animationT += Time.deltaTime;
        }

        if (Vector3.Distance(properties.leftHand.position, present.leftHandGrabPoint.position) < 0.01f)
        {
            properties.leftHand.parent = present.leftHandGrabPoint;
            properties.rightHand.parent = present.rightHandGrabPoint;
            onTheWayBack = true;
            animationT = 0.0f;
        }
    }

    private bool DetectEndZone()
    {
        LayerMask mask = LayerMask.GetMask("End Zone");
        // The box sits 0.3 below the pivot with half extents 0.25, 0.1, 0.5. It is axis-aligned,
        // so it does not turn with the enemy; the other two checks use the same box.
        Collider[] overlaps = Physics.OverlapBox(transform.position + new Vector3(0.0f, -0.3f, 0.0f), new Vector3(0.5f, 0.2f, 1.0f) / 2.0f, Quaternion.identity, mask);

        if (overlaps.Length > 0)
        {
            disablePresent = true;

            // Deactivating triggers OnDisable, which sees disablePresent and consumes the present.
            gameObject.SetActive(false);

            return true;
        }

        return false;
    }

    private bool DetectPresentZone()
    {
        LayerMask mask = LayerMask.GetMask("Present Zone");
        Collider[] overlaps = Physics.OverlapBox(transform.position + new Vector3(0.0f, -0.3f, 0.0f), new Vector3(0.5f, 0.2f, 1.0f) / 2.0f, Quaternion.identity, mask);

        if (overlaps.Length > 0)
        {
            // A fresh present comes from the pool and is placed at the hold point before it is
            // activated.
            GameObject presentGO = ObjectPooler.SharedInstance.GetPooledObject("Present");
            presentGO.transform.position = presentHoldPosition.transform.position;

            holdingPresent = true;

            transform.Rotate(0.0f, 180.0f, 0.0f);
            presentGO.transform.Rotate(0.0f, 180.0f, 0.0f);

            presentGO.SetActive(true);

            present = presentGO.GetComponent<PresentProperties>();

            return true;
        }

        return false;
    }

    private bool DetectPresents()
    {
        LayerMask mask = LayerMask.GetMask("Present");
        Collider[] overlaps = Physics.OverlapBox(transform.position + new Vector3(0.0f, -0.3f, 0.0f), new Vector3(0.5f, 0.2f, 1.0f) / 2.0f, Quaternion.identity, mask);

        if (overlaps.Length > 0)
        {
            present = overlaps[0].GetComponent<PresentProperties>();
            // Disabling the collider hides the present from other enemies' Present-layer checks
            // until DropPresent or DisablePresent turns it back on.
            overlaps[0].enabled = false;

            present.transform.position = presentHoldPosition.transform.position;

            holdingPresent = true;

            transform.Rotate(0.0f, 180.0f, 0.0f);
            present.transform.Rotate(0.0f, 180.0f, 0.0f);

            return true;
        }

        return false;
    }

    private void DropPresent()
    {
        present.presentCollider.enabled = true;
        // Drops the present to a fixed height of 0.15 and turns it back, undoing the 180-degree
        // turn from pickup. The re-enabled collider lets another enemy take it.
        present.transform.position = new Vector3(present.transform.position.x, 0.15f, present.transform.position.z);
        present.transform.Rotate(0.0f, 180.0f, 0.0f);
        present = null;
        holdingPresent = false;
    }

    private void DisablePresent()
    {
        // Reports the lost life before clearing the carried state.
        properties.ulcDelegate?.Invoke();

        disablePresent = false;

        present.presentCollider.enabled = true;

        present.gameObject.SetActive(false);
        present = null;

        holdingPresent = false;
    }

    public void GetHit()
    {
        // Repeated hits after death are ignored. A held present is dropped through OnDisable when
        // the enemy is deactivated at zero health.
        if (properties.healthStatus.health <= 0)
            return;

        properties.healthStatus.health--;

        if (properties.healthStatus.health == 0)
        {
            GameObject go = ObjectPooler.SharedInstance.GetPooledObject("Particle System");
            go.transform.position = transform.position;
            go.SetActive(true);

            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            ps.Play();

            gameObject.SetActive(false);
        }
    }

    private void OnDrawGizmos()
    {
        if (properties.healthStatus.health <= 0)
            return;

        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position + new Vector3(0.0f, -0.2f, 0.0f), new Vector3(0.5f, 0.2f, 1.0f));
    }
}
