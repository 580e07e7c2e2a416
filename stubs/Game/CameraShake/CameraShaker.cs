// Replacement for the Camera Shake package's CameraShaker: a singleton that runs the active shakes each frame and hands their summed rotation to MainCameraMover.cameraShakeOffset.
using System.Collections.Generic;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public static CameraShaker Instance;

    readonly List<ICameraShake> activeShakes = new List<ICameraShake>();

    void Awake() => Instance = this;

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    public static void Shake(ICameraShake shake)
    {
        if (Instance == null)
        {
            Debug.Log("CameraShaker.Shake: no CameraShaker in the scene");
            return;
        }
        Instance.CameraPose(out Vector3 position, out Quaternion rotation);
        shake.Init(position, rotation);
        Instance.activeShakes.Add(shake);
    }

    void Update()
    {
        CameraPose(out Vector3 position, out Quaternion rotation);
        CameraDisplacement total = CameraDisplacement.Zero;
        for (int i = activeShakes.Count - 1; i >= 0; i--)
        {
            ICameraShake shake = activeShakes[i];
            shake.Update(Time.deltaTime, position, rotation);
            if (shake.IsFinished) activeShakes.RemoveAt(i);
            else total += shake.CurrentDisplacement;
        }
        // The camera only takes a rotation offset; the position half of the displacement has nowhere to go.
        // With screen shake turned off in the options the shakes run on unseen.
        if (MainCameraMover.instance != null) MainCameraMover.instance.cameraShakeOffset = Screenshake.Disabled ? Quaternion.identity : Quaternion.Euler(total.eulerAngles);
    }

    void CameraPose(out Vector3 position, out Quaternion rotation)
    {
        Transform camera = MainCameraMover.instance != null ? MainCameraMover.instance.transform : transform;
        position = camera.position;
        rotation = camera.rotation;
    }
}
