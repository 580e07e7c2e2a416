/*
 * When the player enters this trigger, it respawns them at the current checkpoint through
 * RespawnManager, then one frame later calls RemoveMonster to send the water monster away.
 * isTriggered blocks further entries until one more frame has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class watermonsterDeathChecker : MonoBehaviour
{
    [SerializeField] private bool returnPlayer = true;
    [SerializeField] private bool giveAchivement = true;

    [SerializeField] private GameObject teleportObject;
    [SerializeField] private GameObject spawnPoint;

    [SerializeField] private GameObject EyeRoom;

    [SerializeField] private WaterMonsterScript monsterScript;

    [SerializeField] private WaterLogic waterLogic;

    [SerializeField] private Collider hahaXD;

    private void Start()
    {
        // The eye room object, when assigned, is hidden at start.
        if (EyeRoom != null)
        {
            EyeRoom.SetActive(false);
        }
    }

    private bool isTriggered = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !isTriggered)
        {
            StartCoroutine(EyeRoomTeleport());
        }    
    }

    IEnumerator EyeRoomTeleport()
    {
        isTriggered = true;
        
        RespawnManager.Instance.RespawnAtCurrent();
        yield return null;
        monsterScript.RemoveMonster();
        
        yield return null;
        isTriggered = false;
    }
}
