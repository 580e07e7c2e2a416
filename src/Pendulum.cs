/*
 * Rocks a holder object back and forth around its z axis while a tick-tock sound loops at its
 * position.
 */
using UnityEngine;
using System.Collections;

public class Pendulum : MonoBehaviour
{
    [SerializeField] GameObject pendulumHolder;
    public bool shouldSwing = true;
    [SerializeField] float timeToSwing = 1f;

    [SerializeField] AudioClip tickTockSound;

    [SerializeField] bool canSwing = true;
    bool flipflop;

    float swingAngle = 0f;

    void Start(){
        SoundManager.Instance.PlayLoopingAudioOnLocation(tickTockSound, gameObject.transform.position,
                    4f, 500f, 1f);
    }

    void Update(){

        if(canSwing && shouldSwing){
            StartCoroutine(swing());
        }
    }

    /// <summary>
    /// canSwing stops Update from starting a second swing until this one ends. Swings alternate +8
    /// and -8 degrees, each spread over timeToSwing seconds. Turning shouldSwing off lets the
    /// current swing finish but starts no new one.
    /// </summary>
    IEnumerator swing(){
        canSwing = false;
        float timeSwinging = 0f;
        flipflop = !flipflop;
        if(flipflop){
            swingAngle = 8f;
        }
        else{
            swingAngle = -8f;
        }
        while(timeSwinging < timeToSwing){
            pendulumHolder.transform.eulerAngles += new Vector3(0,0,(swingAngle / timeToSwing) * Time.deltaTime);
            timeSwinging += Time.deltaTime;
            yield return null;
        }
        canSwing = true;
    }
}
