/*
 * Grants an achievement once the player, while inside this trigger, keeps the camera pointed
 * toward the object for timeToGet seconds in a row.
 */
using System.Collections;
using UnityEngine;

public class PaintingAchivement : MonoBehaviour
{
    [SerializeField] float timeToGet = 5f;
    float timer;
    bool inRange = false;
    void OnTriggerEnter(Collider other){
        if(other.CompareTag("Player")) StartCoroutine(LookUpdate());
    }
    void OnTriggerExit(Collider other){
        if(other.CompareTag("Player")) inRange = false;
    }

    IEnumerator LookUpdate(){
        inRange = true;
        while(inRange){
            // A dot below -0.75 means the camera faces this object within roughly 41 degrees.
            // Looking away resets the timer, and destroying the component ends the loop.
            if(Vector3.Dot((PlayerData.instace.playerCameraTransform.position - transform.position).normalized, PlayerData.instace.playerCameraTransform.forward) < -.75f){
                timer += Time.deltaTime;
                if(timer >= timeToGet){
                    AchievementsManager.GiveAchievement(Achievements.All_Achievements.Schjerfbeck);
                    Destroy(this);
                }
            }
            else{
                timer = 0;
            }

            yield return null;
        }
    }
}
