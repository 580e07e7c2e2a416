/*
 * Fades the tendrils' material through the shader's _displayFrame value. TurnOn and TurnOff set a
 * flag, and each Update moves the value toward 0 while on and toward 1 while off.
 */
using UnityEngine;

public class ConsoleTendrilsReact : RequireElectricity
{
    [SerializeField] MeshRenderer tendrils;
    Material tenderilMat;
    [SerializeField] float  disolveSpeed =10;
    public float duration = 1.0f;
    private float displayFrameValue = 1;
    bool isOn;

    protected override void Start()
    {
        if (tendrils == null)
        {
            Debug.LogError("Tendrils is not assigned!", this);
            return; // Exit the method since tendrils is null
        }

        // Renderer.material gives this renderer its own material instance, so the fade leaves
        // other objects sharing the material unchanged. If tendrils is missing, base.Start is
        // skipped.
        tenderilMat = tendrils.material;
        base.Start();
    }

    void Update()
    {
       

        if(isOn)
        {
            // With disolveSpeed 10, a full 0-to-1 change takes 0.1 seconds; Clamp01 holds the
            // value at the ends.
            displayFrameValue = Mathf.Clamp01(displayFrameValue - Time.deltaTime * disolveSpeed);
        }
        else
        {
            displayFrameValue = Mathf.Clamp01(displayFrameValue + Time.deltaTime * disolveSpeed);
        }


            tenderilMat.SetFloat("_displayFrame", displayFrameValue);
          
        

    }



    public override void TurnOn()
    {
        isOn = true;

        float currentFrame = tenderilMat.GetFloat("_displayFrame"); // Store the current value

    }

    public override void TurnOff()
    {
        isOn = false;

        float currentFrame = tenderilMat.GetFloat("_displayFrame"); // Store the current value

    }

}
