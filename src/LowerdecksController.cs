/*
 * Scene-wide singleton that shows one lower-deck area at a time by toggling the active state of
 * four serialized GameObject groups. Awake hides every group. LoadArea also hides them all first
 * and then activates only the requested group, or every group for All. The static Instance lets
 * other scripts switch areas.
 */
using NaughtyAttributes;
using UnityEngine;

public class LowerdecksController : MonoBehaviour
{
    private static LowerdecksController _instance;

    [SerializeField] GameObject[] ButcheryObjs;

    [SerializeField] GameObject[] BabyroomObjs;

    [SerializeField] GameObject[] WarehouseObjs;

    [SerializeField] GameObject[] WellroomObjs;

    public static LowerdecksController Instance => _instance;

    private void Awake()
    {
        // A duplicate logs itself and every other instance but does not replace Instance; it still
        // runs UnloadAll below.
        if(_instance != null)
        {
            Debug.LogError("MORE THAN ONE LowerdecksController IN THE SCENE");
            foreach (var item in FindObjectsOfType(typeof(LowerdecksController)))
            {
                Debug.LogError(item.name + " Has LowerdecksController", item);
            }
        }
        else
        {
            _instance = this;
        }

        UnloadAll();
    }

    public void LoadArea(LowerDeckArea area)
    {
        UnloadAll();

        // An area value that has no case here leaves every group inactive.
        switch (area)
        {
            case LowerDeckArea.Wellroom:
                {
                    UpdateGameObjectArr(WellroomObjs, true);
                    break;
                }
            case LowerDeckArea.Butchery:
                {
                    UpdateGameObjectArr(ButcheryObjs, true);
                    break;
                }
            case LowerDeckArea.Babyroom:
                {
                    UpdateGameObjectArr(BabyroomObjs, true);
                    break;
                }
            case LowerDeckArea.Werehouse:
                {
                    UpdateGameObjectArr(WarehouseObjs, true);
                    break;
                }
            case LowerDeckArea.All:
                {
                    UpdateGameObjectArr(ButcheryObjs, true);
                    UpdateGameObjectArr(BabyroomObjs, true);
                    UpdateGameObjectArr(WarehouseObjs, true);
                    UpdateGameObjectArr(WellroomObjs, true);
                    break;
                }
        }
    }

    public void LoadWellRoom()
    {
        LoadArea(LowerDeckArea.Wellroom);
    }

    public void UnloadAll()
    {
        UpdateGameObjectArr(ButcheryObjs, false);
        UpdateGameObjectArr(BabyroomObjs, false);
        UpdateGameObjectArr(WarehouseObjs, false);
        UpdateGameObjectArr(WellroomObjs, false);
    }

    void UpdateGameObjectArr(GameObject[] arr, bool isActive)
    {
        // Every array slot must hold an object; an empty slot throws when SetActive is called on
        // it.
        foreach(var item in arr)
        {
            item.SetActive(isActive);
        }
    }
}
