/*
 * Widens the camera's field of view by 15 degrees while Left Shift is held and the player is
 * moving, and eases back otherwise; a static instance lets other code switch this off through
 * SetCanSprint.
 */
using NaughtyAttributes;
using UnityEngine;

public class FakeSprint : MonoBehaviour
{
    Camera cam;
    float defaultFOV;

    bool Moving => PlayerController.Instance.isMoving ;

    public static FakeSprint _instance;

    bool canSprint = true;

  

    private void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("multiple FakeSprint scripts " + this + this);
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }
    public void SetCanSprint(bool newCanSprint)
    {
        canSprint = newCanSprint;
        if (!newCanSprint)
        {
            cam.fieldOfView = defaultFOV;
        }
    }
    private void Start()
    {
        cam = GetComponent<Camera>();
        if (cam == null)
        {
            this.enabled = false;
            return;
        }
        defaultFOV = cam.fieldOfView;
    }
    private void Update()
    {
        if (!canSprint) { return; }

        bool sprnitingForwards = Input.GetKey(KeyCode.LeftShift) && Moving ;
        // Lerping by Time.deltaTime moves that fraction of the remaining gap each frame: going
        // from 60 toward 75 at 0.02 s per frame, the first step gives 60.3.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView,(sprnitingForwards ? defaultFOV + 15 : defaultFOV), Time.deltaTime );
    }
}
