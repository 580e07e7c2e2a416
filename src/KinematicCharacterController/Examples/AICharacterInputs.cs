/*
 * Holds two Vector3 inputs for AI characters: MoveVector and LookVector.
 */
using UnityEngine;

namespace KinematicCharacterController.Examples
{
    public struct AICharacterInputs
    {
        public Vector3 MoveVector;
        public Vector3 LookVector;
    }
}
