/*
 * Holds one integer health value per object, starting at one.
 */
using UnityEngine;

public class HealthStatus : MonoBehaviour
{
    public int health = 1;
}
