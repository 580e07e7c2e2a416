using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// <c>ExitPortalController</c> is made to be referenced in unity events.
/// </summary>
public class ExitPortalController : MonoBehaviour
{
    [SerializeField] Portal Portal;
    [SerializeField] MeshRenderer portalRenderer;
    private Material portalMat;
    private Vector3 startScale;
    private Vector3 endScale;
    [SerializeField] float disolveSpeed = 0.1f;
    public static ExitPortalController Instance { get; private set;}
    /// <summary>
    /// The last Awake to run becomes Instance. An earlier instance is replaced after the warning.
    /// </summary>
    private void Awake()
    {
        if (Instance != null) Debug.LogWarning("There is more than one ExitPortalControllers in the scene");
        Instance = this;
    }
    /// <summary>
    /// <para><c>SpawnExitPortal</c> will take whichever defaultPortals bottom vector3 + the newbounds vector3 to decide where the new exit portal will be placed. it will also take the updated scale with new bounds. </para>
    /// </summary>
    /// <param name="usedPortal"></param>
    /// <param name="newBounds"></param>
    public void SpawnExitPortal(Portal usedPortal, Bounds newBounds = new Bounds()) 
    {
        portalMat = portalRenderer.material;

        Debug.Log("pMat: " + portalMat);
        Portal.renderObj.transform.localScale = usedPortal.renderObj.transform.localScale + newBounds.size;
        // Starts fully dissolved at 20, which PortalLogic then lowers.
        portalMat.SetFloat("_DissolveAmount", 20);

        Portal.transform.position = usedPortal.pairPortal.transform.position + newBounds.center;
        Portal.transform.up = usedPortal.pairPortal.transform.up;

        Portal.pairPortal = usedPortal.gameObject;

        // Stopping first makes a new spawn restart the dissolve instead of running two at once.
        StopAllCoroutines();
        StartCoroutine(PortalLogic());
    }
    
    private IEnumerator PortalLogic()
    {
        bool loopLogic = true;
        float dissolveRemaining = 1f;

        while(loopLogic)
        {
            // dissolveRemaining drops from 1 by disolveSpeed per second. At the default 0.1, it takes
            // about 9.9 s to reach 0.01.
            dissolveRemaining = dissolveRemaining - disolveSpeed * Time.deltaTime;

            portalMat.SetFloat("_DissolveAmount", 20 * dissolveRemaining);

            Debug.Log("pMat: " + portalMat);
            Debug.Log("pmat: " + portalMat.GetFloat("_DissolveAmount"));
            Debug.Log("f: " + dissolveRemaining);

            yield return null;
            // The check comes after the yield, so the last value written is at most 20 × 0.01 =
            // 0.2, not zero.
            if(dissolveRemaining <= 0.01f) loopLogic = false;
        }

    }
    
}
