/*
 * Switches the view to a TV camera. TVStuff starts a coroutine that enables the TV camera and
 * disables the main camera, the viewmodel canvas and one plane object, all in its first frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class MiscMemeFunctionality : MonoBehaviour
{

    [SerializeField] private VideoPlayer videoplayer;
    [SerializeField] private GameObject myrornasKrigPlane;
    
    [SerializeField] private GameObject mainCamera;
    [SerializeField] private GameObject tvCamera;
    [SerializeField] private GameObject viewmodelCanvas;
    private void Update()
    {
        
    }


    public void TVStuff()
    {
         StartCoroutine(TvStuff());
    }

    IEnumerator TvStuff()
    {
        tvCamera.SetActive(true);
        viewmodelCanvas.SetActive(false);
        mainCamera.SetActive(false);
        myrornasKrigPlane.SetActive(false);
        
        yield return null;
    }
}
