// Replacement for Kinematic Character Controller's PhysicsMover: a kinematic body moved each simulation step to the pose its IMoverController asks for.
using UnityEngine;

namespace KinematicCharacterController
{
    public class PhysicsMover : MonoBehaviour
    {
        public Rigidbody Rigidbody;
        public bool MoveWithPhysics = true;
        public IMoverController MoverController;

        public Vector3 Velocity;
        public Vector3 AngularVelocity;
        public Vector3 TransientPosition { get; private set; }
        public Quaternion TransientRotation { get; private set; } = Quaternion.identity;
        public Vector3 InitialSimulationPosition { get; private set; }
        public Quaternion InitialSimulationRotation { get; private set; } = Quaternion.identity;
        // Rotation the mover made since the previous frame (set before LateUpdate).
        public Quaternion RotationDeltaFromInterpolation { get; private set; } = Quaternion.identity;

        int simulatedStep = -1;
        Quaternion previousFrameRotation = Quaternion.identity;

        void Awake()
        {
            if (Rigidbody == null) Rigidbody = GetComponent<Rigidbody>();
            if (Rigidbody == null) Rigidbody = gameObject.AddComponent<Rigidbody>();
            Rigidbody.isKinematic = true;
            Rigidbody.useGravity = false;
            TransientPosition = InitialSimulationPosition = transform.position;
            TransientRotation = InitialSimulationRotation = previousFrameRotation = transform.rotation;
        }

        void OnEnable() => KinematicCharacterSystem.RegisterPhysicsMover(this);
        void OnDisable() => KinematicCharacterSystem.UnregisterPhysicsMover(this);

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
            TransientRotation = InitialSimulationRotation = rotation;
        }

        internal void Simulate(float deltaTime, int step)
        {
            simulatedStep = step;
            InitialSimulationPosition = TransientPosition;
            InitialSimulationRotation = TransientRotation;
            if (MoverController == null || deltaTime <= 0f)
            {
                Velocity = AngularVelocity = Vector3.zero;
                return;
            }
            MoverController.UpdateMovement(out Vector3 goalPosition, out Quaternion goalRotation, deltaTime);
            Velocity = (goalPosition - TransientPosition) / deltaTime;
            (goalRotation * Quaternion.Inverse(TransientRotation)).ToAngleAxis(out float angle, out Vector3 axis);
            if (angle > 180f) angle -= 360f;
            AngularVelocity = axis * (angle * Mathf.Deg2Rad / deltaTime);
            TransientPosition = goalPosition;
            TransientRotation = goalRotation;
            // The pose is applied in full at each step. Kinematic Character Controller can instead
            // interpolate movers between steps for rendering, which this stub never does.
            if (MoveWithPhysics)
            {
                Rigidbody.MovePosition(goalPosition);
                Rigidbody.MoveRotation(goalRotation);
            }
            else
            {
                transform.SetPositionAndRotation(goalPosition, goalRotation);
            }
            Rigidbody.linearVelocity = Velocity;
            Rigidbody.angularVelocity = AngularVelocity;
        }

        // Where a point riding the mover is after this step's move (unchanged if the mover was not simulated in that step).
        internal Vector3 Carry(Vector3 point, int step)
        {
            if (step != simulatedStep) return point;
            Quaternion turn = TransientRotation * Quaternion.Inverse(InitialSimulationRotation);
            return TransientPosition + turn * (point - InitialSimulationPosition);
        }

        internal void EndFrame()
        {
            RotationDeltaFromInterpolation = transform.rotation * Quaternion.Inverse(previousFrameRotation);
            previousFrameRotation = transform.rotation;
        }
    }
}
