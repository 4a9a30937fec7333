/*
 * Holds the references an enemy's components share. EnemyMovementController invokes uecDelegate on
 * every disable and ulcDelegate when a present reaches the end zone. The audio controller is
 * looked up once, in Start.
 */
using UnityEngine;

public class EnemyProperties : MonoBehaviour
{
    public delegate void UpdateEnemyCount();
    public UpdateEnemyCount uecDelegate;
    public delegate void UpdateLifeCount();
    public UpdateLifeCount ulcDelegate;

    public HealthStatus healthStatus;
    public CharacterController characterController;
    public EnemyMovementController enemyMovementController;
    public EnemyAnimationController enemyAnimationController;
    public NativeAudioController nativeAudioController;

    public Transform mainBody;
    public Transform leftHand;
    public Transform rightHand;

    private void Start()
    {
        nativeAudioController = NativeAudioController.Instance;
    }
}
