/*
 * Scene singleton that holds one SaveArea entry per SpawnZone. At start it shows or hides
 * eventObjects depending on a PlayerPrefs flag, then waits two frames and sets PlayerData's
 * disableHeart. LoadSpawnZone runs the matching area's loadEvent, copies its canSeeHeart, and
 * queues its viewmodel on the left hand. InvokeSpawnZoneEvent runs only the event. Save writes
 * nothing: it returns when an area exists for the zone and logs otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class SaveController_OLD : MonoBehaviour
{
    #region Singleton
    static SaveController_OLD _instance;
    public static SaveController_OLD instance => _instance;
    void Awake()
    {
        // The first instance wins. Later ones log an error but remain alive and never replace it.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Multiple SaveControllers", this);
        }
    }
    #endregion
    public const string EVENT_DEMO_KEY = "eventdemoactive";

    /// <summary>
    /// A missing key reads as 0, which means off. Any stored value of 1 or more means on.
    /// </summary>
    public static bool IsEventDemo => PlayerPrefs.GetInt(EVENT_DEMO_KEY, 0) >= 1;

    //each zone has a save point
    //used when loading level into a save point
    #region OnStart
    [SerializeField] GameObject tower;
    [SerializeField] GameObject[] eventObjects;
    private IEnumerator Start()
    {
        // The flag sets every eventObjects entry to the same state, so all of them are active or
        // all are inactive.
        if (!IsEventDemo)
        {
            for (int i = 0; i < eventObjects.Length; i++)
            {
                eventObjects[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < eventObjects.Length; i++)
            {
                eventObjects[i].SetActive(true);
            }
        }

        yield return null; //have to wait both frames as this script runs on that frame
        yield return null;
        // This line runs two frames after Start begins.
        PlayerData.instace.disableHeart = true;
    }
    void LoadSpawnZone(SpawnZone zone)
    {
        // The loop does not stop at the first match, so several areas sharing one zone each fire.
        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i].Zone == zone)
            {
                areas[i].loadEvent.Invoke();
                //loads their viewmodel
                PlayerData.instace.canSeeHeart = areas[i].canSeeHeart;
                GrabsiumViewmodelController.Instance.AddViewmodelToQueue(areas[i].viewmodel, HandType.Left, areas[i].keyCode, false, false, false);

            }
        }
    }
    public void InvokeSpawnZoneEvent(SpawnZone zone)
    {
        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i].Zone == zone)
            {
                areas[i].loadEvent.Invoke();
            }
        }
    }
    #endregion
    [SerializeField] SaveArea[] areas;
    #region OnSave
    SpawnZone loadedZone;
    [System.Serializable]
    struct SaveArea
    {
        public SpawnZone Zone;
        [Viewmodel]
        public int viewmodel;
        public int keyCode;
        public UnityEvent loadEvent;
        public bool canSeeHeart;
    }
    public void Save(SpawnZone zone)
    {
        Debug.Log("Is trying to save at: " + zone);
        //if in zone, ignore
        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i].Zone == zone) return;
        }
        Debug.Log("There is no savepoint for " + zone);
    }
    #endregion
}
