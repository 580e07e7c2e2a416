using UnityEngine;

public class MonsterScript : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Turns to face the camera every frame, keeping world up as its up axis.
        transform.LookAt(Camera.main.transform.position, Vector3.up);
    }
}
