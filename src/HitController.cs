/*
 * Component whose Start and Update hooks run no code.
 */
using UnityEngine;

public class HitController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
