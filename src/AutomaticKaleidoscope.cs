/*
 * Builds four mirrored copies of a target mesh under this object for a kaleidoscope effect. Start
 * creates a driver object carrying SmoothRandomRotation and four children that share the target's
 * mesh. Each child gets its own material from kaleidoscopeShader with per-copy flags. Negative
 * scales mirror the copies on X, Z or both. Update then steps frameRate times a second, copying
 * the driver's rotation, with axis flips, and its scale onto each copy.
 */
using UnityEngine;

public class AutomaticKaleidoscope : MonoBehaviour
{
    GameObject transformParent;

    Vector3 objectScale;

    GameObject Object1;
    GameObject Object2;
    GameObject Object3;
    GameObject Object4;
    [SerializeField] Texture objectTexture;
    [SerializeField] Shader kaleidoscopeShader;
    [SerializeField] GameObject targetObject;
    float nextTimeToAct = 0;
    [SerializeField] float frameRate = 12;

    // Start is called before the first frame update
    void Start()
    {       
        // The name given here is replaced right after.
        transformParent = new GameObject("cum");
        transformParent.transform.parent = transform;
        transformParent.name = "Transform Parent";
        transformParent.transform.localPosition = Vector3.zero;
        MeshRenderer childRenderer;
        Material newMaterial;

        MeshFilter parentMeshFilter = targetObject.GetComponent<MeshFilter>();
        MeshRenderer parentMeshRenderer = targetObject.GetComponent<MeshRenderer>();
        // The target's scale becomes each copy's starting scale before the sign flips are applied.
        objectScale = targetObject.transform.localScale;

        transformParent.AddComponent<SmoothRandomRotation>();
        
        Object1 = new GameObject("cum1");
        Object1.transform.parent = transform;
        Object1.transform.localPosition = Vector3.zero;
        Object1.transform.localScale = objectScale;
        Object1.name = targetObject.name + "1";
        MeshFilter child = Object1.AddComponent<MeshFilter>();
        childRenderer = Object1.AddComponent<MeshRenderer>();
        // Reading MeshFilter.mesh hands back the target's own instanced mesh, and all four copies
        // share it.
        child.mesh = parentMeshFilter.mesh;
        // Each copy needs its own Material so its flip flags can differ from the others.
        newMaterial = new Material(kaleidoscopeShader);
        newMaterial.mainTexture = objectTexture;
        newMaterial.SetFloat("_X", 1);
        newMaterial.SetFloat("_Z", 1);
        childRenderer.material = newMaterial;
        
        Object2 = new GameObject("cum2");
        Object2.transform.parent = transform;
        Object2.transform.localPosition = Vector3.zero;
        Object2.transform.localScale = objectScale;
        Object2.name = targetObject.name + "2";
        MeshFilter child2 = Object2.AddComponent<MeshFilter>();
        childRenderer = Object2.AddComponent<MeshRenderer>();
        child2.mesh = parentMeshFilter.mesh;
        newMaterial = new Material(kaleidoscopeShader);
        newMaterial.mainTexture = objectTexture;
        newMaterial.SetFloat("_X", 1);
        // The shader flags follow the scale mirroring below: copy 2 flips X, copy 3 flips Z and
        // copy 4 flips both.
        newMaterial.SetFloat("_FlipX", 1);
        newMaterial.SetFloat("_Z", 1);
        childRenderer.material = newMaterial;
        
        Object3 = new GameObject("cum3");
        Object3.transform.parent = transform;
        Object3.transform.localPosition = Vector3.zero;
        Object3.transform.localScale = objectScale;
        Object3.name = targetObject.name + "3";
        MeshFilter child3 = Object3.AddComponent<MeshFilter>();
        childRenderer = Object3.AddComponent<MeshRenderer>();
        child3.mesh = parentMeshFilter.mesh;
        newMaterial = new Material(kaleidoscopeShader);
        newMaterial.mainTexture = objectTexture;
        newMaterial.SetFloat("_X", 1);
        newMaterial.SetFloat("_Z", 1);
        newMaterial.SetFloat("_FlipZ", 1);
        childRenderer.material = newMaterial;
        
        Object4 = new GameObject("cum4");
        Object4.transform.parent = transform;
        Object4.transform.localPosition = Vector3.zero;
        Object4.transform.localScale = objectScale;
        Object4.name = targetObject.name + "4";
        MeshFilter child4 = Object4.AddComponent<MeshFilter>();
        childRenderer = Object4.AddComponent<MeshRenderer>();
        child4.mesh = parentMeshFilter.mesh;
        newMaterial = new Material(kaleidoscopeShader);
        newMaterial.mainTexture = objectTexture;
        newMaterial.SetFloat("_X", 1);
        newMaterial.SetFloat("_FlipX", 1);
        newMaterial.SetFloat("_Z", 1);
        newMaterial.SetFloat("_FlipZ", 1);
        childRenderer.material = newMaterial;

        // A target scale of (2, 1, 2) gives copy 1 (2, 1, 2), copy 2 (-2, 1, 2), copy 3 (2, 1, -2)
        // and copy 4 (-2, 1, -2).
        Object1.transform.localScale = Vector3.Scale(new Vector3(1, 1, 1), Object1.transform.localScale);
        Object2.transform.localScale = Vector3.Scale(new Vector3(-1, 1, 1), Object2.transform.localScale);
        Object3.transform.localScale = Vector3.Scale(new Vector3(1, 1, -1), Object3.transform.localScale);
        Object4.transform.localScale = Vector3.Scale(new Vector3(-1, 1, -1), Object4.transform.localScale);

        // These signed bases are kept so each step multiplies the driver's scale into a fixed
        // base. Without them, the scales would compound from step to step.
        obj1Scale = Object1.transform.localScale;
        obj2Scale = Object2.transform.localScale;
        obj3Scale = Object3.transform.localScale;
        obj4Scale = Object4.transform.localScale;
    }

    // Update is called once per frame
    private float interval;
    void Update()
    {
        // A frameRate of 12 gives about 0.083 seconds between steps. A frameRate of 0 gives an
        // infinite interval, so only the first step runs.
        interval = 1/frameRate;

        if (Time.time >= nextTimeToAct)
        {
            UpdateRotation();
            // The next step is timed from the current time, so a late frame delays later steps
            // instead of causing catch-up steps.
            nextTimeToAct = Time.time + interval;
        }
    }
    Vector3 obj1Scale;
    Vector3 obj2Scale;
    Vector3 obj3Scale;
    Vector3 obj4Scale;

    void UpdateRotation()
    {
        Object1.transform.rotation = transformParent.transform.rotation;
        Object1.transform.localScale = Vector3.Scale(transformParent.transform.localScale, obj1Scale);

        // FlipRotation takes (flipX, flipZ, flipY), so copy 2 negates Z and Y, copy 3 negates X
        // and Y, and copy 4 negates X and Z.
        Object2.transform.rotation = FlipRotation(transformParent.transform.rotation, false, true, true);
        Object2.transform.localScale = Vector3.Scale(transformParent.transform.localScale, obj2Scale);

        Object3.transform.rotation = FlipRotation(transformParent.transform.rotation, true, false, true);
        Object3.transform.localScale = Vector3.Scale(transformParent.transform.localScale, obj3Scale);


        Object4.transform.rotation = FlipRotation(transformParent.transform.rotation, true, true, false);
        Object4.transform.localScale = Vector3.Scale(transformParent.transform.localScale, obj4Scale);
        Debug.Log("Stepping Kaleiodoscope");
    }

    Quaternion FlipRotation(Quaternion originalRotation, bool flipX, bool flipZ, bool flipY)
    {
        // eulerAngles come back in the range 0 to 360, so an angle of 30 becomes -30, which
        // Quaternion.Euler treats as 330.
        Vector3 flippedEulerAngles = originalRotation.eulerAngles;

        if (flipX)
        {
            flippedEulerAngles.x = -flippedEulerAngles.x;
        }

        if (flipZ)
        {
            flippedEulerAngles.z = -flippedEulerAngles.z;
        }

        if (flipY)
        {
            flippedEulerAngles.y = -flippedEulerAngles.y;
        }

        return Quaternion.Euler(flippedEulerAngles);
    }
}
