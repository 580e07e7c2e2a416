using UnityEngine;

public class EnablePhysics : MonoBehaviour
{
    public bool ImEnabled = false;
    public float delay = 0;

    public void SetDelay(float d)
    {
        delay = d;
    }
    public void SetEnabled(bool isEnabled)
    {
        ImEnabled = isEnabled;
        if (!ImEnabled)
        {
            SetPhysics(false);
        }
    }

    private void Update()
    {
        if (!ImEnabled)
        {
            return;
        }
        delay -= Time.deltaTime;
        if (delay < 0)
        {
            SetPhysics(true);
            enabled = false;
        }


    }
    private void SetPhysics(bool physicsOn)
    {
        GetComponent<Rigidbody>().isKinematic = !physicsOn;
        GetComponent<SphereCollider>().enabled = physicsOn;
    }


#if UNITY_EDITOR
    //temp stuff for prototyping
    public bool debugActive;
    private void OnGUI()
    {
        if (debugActive)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(4, 4, 1)); // Adjust the scale values as needed

            GUIStyle style = new GUIStyle
            {
                fontSize = (int)(GUI.skin.button.fontSize * 0.7f)
            };

            GUI.Label(new Rect(10, 10, 200, 100), "Delay before item enable: " + delay.ToString("F2"), style);


        }
    }
#endif
}
