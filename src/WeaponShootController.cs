using UnityEngine;

/// <summary>
/// Shoots along the player's main body while a weapon is held: the first enemy the ray meets is hit.
/// </summary>
public class WeaponShootController : MonoBehaviour
{
    [SerializeField]
    private PlayerProperties properties;

    [SerializeField]
    private float range = 50.0f;

    void Update()
    {
        if (properties.weaponPickupController.HasWeapon && properties.inputController.ShootButton)
        {
            if (Physics.Raycast(properties.mainBody.position, properties.mainBody.forward, out RaycastHit hit, range, LayerMask.GetMask("Enemy")))
            {
                hit.collider.GetComponent<EnemyMovementController>().GetHit();
            }
        }
    }
}
