/*
 * Arms a trigger that crushes the player near the end of a mine elevator ride.
 * StartTimeUntilCanCrush waits the lift time minus liftTimeLeftUntilCanCrash before setting
 * canCrush. A player entering the trigger while it is armed is forced to crouch, faded out,
 * respawned at the current respawn point and then released.
 */
using System.Collections;
using UnityEngine;

public class ElevatorDeathByCrush : MonoBehaviour
{
    [SerializeField] private float liftTimeLeftUntilCanCrash = 2.5f;
    [SerializeField] private float timeBetweenCrouchAndDeath = 0.5f;
    [SerializeField] private float fadeOutTime = 0.35f;
    [SerializeField] private AudioClip crushingBonesSound;
    private float timeUntilCanCrush = 0;
    public bool canCrush = false;

    public void DisableCanCrush()
    {
        canCrush = false;
    }



    public void StartTimeUntilCanCrush(MineElevator mineElevator)
    {
        float liftTime = mineElevator.liftTime;
        // E.g. liftTime 10 with the default 2.5 arms crushing after 7.5 seconds of scaled time,
        // covering the ride's last 2.5 seconds.
        timeUntilCanCrush = liftTime - liftTimeLeftUntilCanCrash;
        Debug.Log(timeUntilCanCrush);
        StartCoroutine(TimeUntilCanCrushTimer());
    }

    IEnumerator TimeUntilCanCrushTimer()
    {
        yield return new WaitForSeconds(timeUntilCanCrush);
        canCrush = true;
        Debug.Log("CanCrush = : " + canCrush);
    }

    private void OnTriggerEnter(Collider other)
    {   //If the player enters the trigger, and it can crush the player, call the crush function
        if (other.CompareTag("Player") && canCrush == true)
        {
            // Disarmed first so a single entry triggers only one crush.
            canCrush = false;

            PlayerData.instace.forceCrouch = true;
            StartCoroutine(Crush());
        }
    }

    IEnumerator Crush()
    {
        yield return new WaitForSeconds(timeBetweenCrouchAndDeath);
        //Fadeout the player and play a sound effect
        FadeController.Instance.Fadeout(fadeOutTime);
        yield return new WaitForSeconds(fadeOutTime);
        SoundManager.Instance.PlayAudio(crushingBonesSound);

        RespawnManager.Instance.RespawnAtCurrent();

        PlayerData.instace.forceCrouch = false;



        ScreenShake.Instance.Stop();

        yield return null;

        
    }
}
