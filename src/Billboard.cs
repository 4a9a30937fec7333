using UnityEngine;

public class Billboard : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Faces the object toward the main camera every frame.
        transform.LookAt(Camera.main.transform.position, Vector3.up);
    }
}
