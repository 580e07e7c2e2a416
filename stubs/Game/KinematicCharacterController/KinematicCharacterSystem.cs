// Replacement for Kinematic Character Controller's system and settings: a hidden object whose FixedUpdate moves the registered movers, then the registered motors.
using System.Collections.Generic;
using UnityEngine;

namespace KinematicCharacterController
{
    [System.Serializable]
    public class KCCSettings
    {
        public bool AutoSimulation = true;
    }

    public class KinematicCharacterSystem : MonoBehaviour
    {
        public static KCCSettings Settings = new KCCSettings();
        public static readonly List<KinematicCharacterMotor> CharacterMotors = new List<KinematicCharacterMotor>();
        public static readonly List<PhysicsMover> PhysicsMovers = new List<PhysicsMover>();

        static KinematicCharacterSystem instance;
        static bool frameHooked;
        internal static int StepIndex;

        public static void EnsureCreation()
        {
            if (instance != null) return;
            var go = new GameObject("KinematicCharacterSystem");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<KinematicCharacterSystem>();
            if (!frameHooked)
            {
                frameHooked = true;
                EngineLoop.Tick += AfterFrameUpdate;
            }
        }

        public static void RegisterCharacterMotor(KinematicCharacterMotor motor)
        {
            EnsureCreation();
            if (!CharacterMotors.Contains(motor)) CharacterMotors.Add(motor);
        }

        public static void UnregisterCharacterMotor(KinematicCharacterMotor motor) => CharacterMotors.Remove(motor);

        public static void RegisterPhysicsMover(PhysicsMover mover)
        {
            EnsureCreation();
            if (!PhysicsMovers.Contains(mover)) PhysicsMovers.Add(mover);
        }

        public static void UnregisterPhysicsMover(PhysicsMover mover) => PhysicsMovers.Remove(mover);

        void FixedUpdate()
        {
            if (Settings.AutoSimulation) Simulate(Time.fixedDeltaTime);
        }

        // One step: every mover goes to its controller's goal, then every character moves (riding the movers it stands on).
        public static void Simulate(float deltaTime)
        {
            StepIndex++;
            PhysicsMovers.RemoveAll(m => m == null);
            CharacterMotors.RemoveAll(m => m == null);
            foreach (var mover in PhysicsMovers.ToArray()) mover.Simulate(deltaTime, StepIndex);
            foreach (var motor in CharacterMotors.ToArray()) motor.Simulate(deltaTime, StepIndex);
        }

        // After Update and before LateUpdate: each mover's rotation change over the frame, for the camera.
        static void AfterFrameUpdate()
        {
            foreach (var mover in PhysicsMovers.ToArray())
                if (mover != null) mover.EndFrame();
        }
    }
}
