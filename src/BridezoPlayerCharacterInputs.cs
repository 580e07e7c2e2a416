using UnityEngine;

// This struct is the primary way of communicating with the motor
public struct BridezoPlayerCharacterInputs
{
    public bool MoveForward;
    public bool MoveBack;
    public bool MoveRight;
    public bool MoveLeft;

    /// <summary>
    /// Holds both per-direction flags and moveVector. Nothing here keeps the two consistent.
    /// </summary>
    public Vector2 moveVector;
	public Quaternion CameraRotation;
	public bool JumpDown;
	public bool CrouchDown;
	public bool CrouchUp;
    public bool CrouchKey;
}
