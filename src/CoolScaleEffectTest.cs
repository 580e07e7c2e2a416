using UnityEngine;

/// <summary>
/// K grows and L shrinks the enabled axes while held. R restores the stored original scale on all
/// three axes.
/// </summary>
public class CoolScaleEffectTest : MonoBehaviour
{
    [SerializeField] GameObject objectScaled;
    [SerializeField] GameObject transformParent;
    [SerializeField] float scaleSpeed = 10.0f;
    [SerializeField] float maxScale = 100;
    [SerializeField] private float currentScale;
    [SerializeField] private float originalScale;
    Transform cachedTransform;


    [SerializeField] bool scaleX;
    [SerializeField] bool scaleY;
    [SerializeField] bool scaleZ;
    [SerializeField] bool canScale = true;


    void Start()
    {
        if (objectScaled != null)
        {
            // Only the x scale is recorded, so ReturnToOrigin sets x, y and z all to that value.
            originalScale = objectScaled.transform.localScale.x; // Store the original scale
        }

        if (transformParent != null)
        {
            cachedTransform = transformParent.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // K is gated by the maxScale limit. L stops before the x scale would reach zero.
        if (canScale && Input.GetKey(KeyCode.K) && (currentScale < maxScale) && objectScaled != null)
        {
            ScaleUp();
        }
        if (canScale && Input.GetKey(KeyCode.L) && objectScaled != null && (objectScaled.transform.localScale.x > scaleSpeed * Time.deltaTime))
        {
            ScaleDown();
        }
        if(Input.GetKeyDown(KeyCode.R) && objectScaled != null)
        {
            ReturnToOrigin();
        }
    }
    void ReturnToOrigin()
    {
        objectScaled.transform.localScale = new Vector3(originalScale, originalScale, originalScale);
        currentScale = originalScale;
    }

    void ScaleUp()
    {
        // currentScale holds x from before this frame's change, and only x, so with scaleX off it
        // stays at the starting x.
        currentScale = objectScaled.transform.localScale.x;
        //Scales up, constantly adding a vector3 to itself so that it scales uniformly in a straight line.

        if (scaleX)
        {
            // Multiplying by deltaTime makes the growth rate scaleSpeed per second, independent
            // of frame rate.
            objectScaled.transform.localScale += new Vector3(scaleSpeed, 0, 0) * Time.deltaTime;
        }


        if(scaleY)
        {
            objectScaled.transform.localScale += new Vector3(0, scaleSpeed, 0) * Time.deltaTime;
        }


        if (scaleZ)
        {
            objectScaled.transform.localScale += new Vector3(0, 0, scaleSpeed) * Time.deltaTime;
        }

        transformParent.transform.position = cachedTransform.position;

    }


    void ScaleDown()
    {
        currentScale = objectScaled.transform.localScale.x;
        if(scaleX)
        {
            objectScaled.transform.localScale -= new Vector3(scaleSpeed, 0, 0) * Time.deltaTime;
        }
        
        if(scaleY)
        {
            objectScaled.transform.localScale -= new Vector3(0, scaleSpeed, 0) * Time.deltaTime;
        }
        
        if(scaleZ)
        {
            objectScaled.transform.localScale -= new Vector3(0, 0, scaleSpeed) * Time.deltaTime;
        }


        transformParent.transform.position = cachedTransform.position;

    }


}
