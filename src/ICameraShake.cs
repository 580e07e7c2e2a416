/*
 * Shake contract: Init and Update take camera position and rotation; it exposes
 * CurrentDisplacement and IsFinished.
 */
using UnityEngine;

public interface ICameraShake
{
    void Init(Vector3 cameraPosition, Quaternion cameraRotation);
    void Update(float deltaTime, Vector3 cameraPosition, Quaternion cameraRotation);
    CameraDisplacement CurrentDisplacement { get; }
    bool IsFinished { get; }
}
