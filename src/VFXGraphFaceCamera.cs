using UnityEngine;
using UnityEngine.VFX;

public class VFXGraphFaceCamera : MonoBehaviour
{
    private VisualEffect visualEffect;

    // Start is called before the first frame update
    void Start()
    {
        visualEffect = GetComponent<VisualEffect>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 relative = PlayerData.instace.playerTransform.position;
        Debug.Log(PlayerData.instace.playerTransform.position);
        // The player position is pushed every frame. The graph must expose a Vector3 named
        // "TargetPos".
        visualEffect.SetVector3("TargetPos", PlayerData.instace.playerTransform.position);

    }
}
