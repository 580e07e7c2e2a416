/*
 * Drives a compute shader that renders into a 512 by 512 texture, which is shown as this object's
 * main texture. Start creates the texture and sends the fractal parameters. Every Update then
 * sends those parameters again, derives an offset and four corner vectors from the camera pose,
 * and dispatches the CSMain kernel. The camera is the player camera unless overrideCameraTransform
 * is set.
 */
using UnityEngine;

public class MandelBoxController : MonoBehaviour
{
    public float Sensitivity
    {
        get { return sensitivity; }
        set { sensitivity = value; }
    }
    [Range(0.1f, 9f)][SerializeField] float sensitivity = 2f;
    [Tooltip("Limits vertical camera rotation. Prevents the flipping that happens when rotation goes above 90.")]
    [Range(0f, 90f)][SerializeField] float yRotationLimit = 88f;

    Vector2 rotation = Vector2.zero;
    const string xAxis = "Mouse X";
    const string yAxis = "Mouse Y";

    [SerializeField]
    ComputeShader shader;
    [SerializeField]
    float flySpeed;
    [SerializeField]
    Transform quadTransform;

    [SerializeField]
    GameObject planeObject;

    [SerializeField]
    Color startColor;
    [SerializeField]
    Color endColor;
    [SerializeField]
    float _Iterations;
    [SerializeField]
    float _ColorPower;
    [SerializeField]
    float _Radius;
    [SerializeField]
    float _MinRadius2;
    public float _FixedRadius2;
    [SerializeField]
    float _Scale;
    [SerializeField]
    float _FoldingLimit;

    [SerializeField]
    Vector3 offsetPosition;
    [SerializeField]
    Vector3 movementScaling;

    [SerializeField]
    float scaleFactor;

    [SerializeField]
    Transform overrideCameraTransform;

    RenderTexture result;

    private void Start()
    {
        // A 24-bit depth buffer; random write has to be enabled before Create so the compute
        // kernel can write into the texture.
        result = new RenderTexture(512, 512, 24);
        result.filterMode = FilterMode.Point;
        result.enableRandomWrite = true;
        result.Create();
        
        SetShaderVariables();
    }

    [ContextMenu("Update sahder variables")]
    public void SetShaderVariables()
    {
        // Each color is passed component by component as r, g, b, a.
        shader.SetVector("_StartColor", new Vector4(startColor.r, startColor.g, startColor.b, startColor.a));
        shader.SetVector("_EndColor", new Vector4(endColor.r, endColor.g, endColor.b, endColor.a));
        shader.SetFloat("_Iterations", _Iterations);
        shader.SetFloat("_ColorPower", _ColorPower);
        shader.SetFloat("_Radius", _Radius);
        shader.SetFloat("_MinRadius2", _MinRadius2);
        shader.SetFloat("_FixedRadius2", _FixedRadius2);
        shader.SetFloat("_Scale", _Scale);
        shader.SetFloat("_FoldingLimit", _FoldingLimit);
    }

    void Update()
    {
        UpdateShader();
    }

    public void UpdateShader()
    {
        // The parameters are sent again every frame, so inspector edits take effect while the game
        // runs.
        SetShaderVariables();

        Transform cameraTransform = PlayerData.instace.playerCameraTransform;

        if (overrideCameraTransform != null)
        {
            cameraTransform = overrideCameraTransform;
        }

        // For example, a camera x of 10, an offset x of 2 and a scaling x of 0.5 give an xOffset
        // of 6; y and z are negated when sent.
        float xOffset = (cameraTransform.position.x + offsetPosition.x) * movementScaling.x;
        float yOffset = (cameraTransform.position.y + offsetPosition.y) * movementScaling.y;
        float zOffset = (cameraTransform.position.z + offsetPosition.z) * movementScaling.z;

        shader.SetFloat("_OffsetX", xOffset);
        shader.SetFloat("_OffsetY", -yOffset);
        shader.SetFloat("_OffsetZ", -zOffset);

        // Both positions are divided by scaleFactor, while the right and up half-extents are
        // multiplied by it. With scaleFactor 2 the corners sit at plus or minus 1 along the
        // camera's right and up around (position minus camera) / 2. scaleFactor must be nonzero,
        // because at zero the divisions give infinite or NaN components.
        Vector3 topLeft = transform.position/scaleFactor + cameraTransform.right * -.5f*scaleFactor + cameraTransform.up * .5f * scaleFactor
            - cameraTransform.position/scaleFactor;

        Vector3 topRight = transform.position/scaleFactor + cameraTransform.right * .5f * scaleFactor + cameraTransform.up * .5f * scaleFactor
            - cameraTransform.position/scaleFactor;

        Vector3 bottomLeft = transform.position/scaleFactor + cameraTransform.right * -.5f * scaleFactor + cameraTransform.up * -.5f * scaleFactor
            - cameraTransform.position/scaleFactor;
        
        Vector3 bottomRight = transform.position/scaleFactor + cameraTransform.right * .5f * scaleFactor + cameraTransform.up * -.5f * scaleFactor
            - cameraTransform.position/scaleFactor;


        shader.SetVector("_Topleft", topLeft);
        shader.SetVector("_Topright", topRight);
        shader.SetVector("_Bottomleft", bottomLeft);
        shader.SetVector("_Bottomright", bottomRight);


        // directions
        float dirX = quadTransform.position.x / scaleFactor + cameraTransform.right.x*scaleFactor * .5f - cameraTransform.position.x / scaleFactor;
        float dirY = quadTransform.position.y/ scaleFactor + cameraTransform.up.y*scaleFactor * .5f - cameraTransform.position.y/scaleFactor;
        float dirZ = quadTransform.position.z/scaleFactor + cameraTransform.forward.z*scaleFactor* .5f - cameraTransform.position.z/scaleFactor;

        // Each direction component takes one coordinate of a different camera axis (right.x, up.y,
        // forward.z), multiplies it by half of scaleFactor and adds it to the quad-minus-camera
        // position divided by scaleFactor.
        shader.SetFloat("_DirX", dirX);
        shader.SetFloat("_DirY", dirY);
        shader.SetFloat("_DirZ", dirZ);

        int kernelHandle = shader.FindKernel("CSMain");

        shader.SetTexture(kernelHandle, "Result", result);

        // Dispatches 64 by 64 thread groups; the number of pixels covered depends on the thread
        // count the kernel declares.
        shader.Dispatch(kernelHandle, 64, 64, 1);
        // The same texture is assigned every frame, after the dispatch that wrote into it.
        GetComponent<MeshRenderer>().material.mainTexture = result;

    }
}
