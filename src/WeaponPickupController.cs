using UnityEngine;

/// <summary>
/// Lets a player without a weapon take one lying within reach with interact, and holds it at the
/// right hand.
/// </summary>
public class WeaponPickupController : MonoBehaviour
{
    [SerializeField]
    private PlayerProperties properties;

    [SerializeField]
    private Vector3 reach = new Vector3(1.5f, 1.0f, 1.5f);

    private Collider weapon;

    public bool HasWeapon { get { return weapon != null; } }

    void Update()
    {
        if (!HasWeapon && properties.inputController.InteractButton)
        {
            Collider[] overlaps = Physics.OverlapBox(transform.position, reach / 2.0f, Quaternion.identity, LayerMask.GetMask("Weapon"));

            if (overlaps.Length > 0)
            {
                weapon = overlaps[0];
                // The collider is turned off so that nobody else takes this weapon.
                weapon.enabled = false;
                weapon.transform.parent = properties.rightHand;
                weapon.transform.localPosition = Vector3.zero;
                weapon.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
