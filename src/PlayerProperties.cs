/*
 * Collects references to a player's own components and body parts, so each controller reaches its
 * siblings through one inspector field. Start replaces the audio controller with the shared
 * instance.
 */
using UnityEngine;

public class PlayerProperties : MonoBehaviour
{
    public HealthStatus healthStatus;
    public InputController inputController;
    public CharacterController characterController;
    public WeaponPickupController weaponPickupController;
    public AnimationController animationController;
    public WeaponShootController weaponShootController;
    public MovementController movementController;
    public LineRenderer lineRenderer;
    public AudioController audioController;
    public NativeAudioController nativeAudioController;


    [SpaceAttribute]
    public Transform mainBody;
    public Transform head;
    public Transform torso;
    public Transform leftHand;
    public Transform rightHand;
    public Camera cam;

    private void Start()
    {
        nativeAudioController = NativeAudioController.Instance;
    }
}
