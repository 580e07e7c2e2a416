// Replacement for Kinematic Character Controller's motor: a capsule moved each simulation step by its ICharacterController's velocity, with a ground probe and swept moves against the stand-in physics queries.
using UnityEngine;

namespace KinematicCharacterController
{
    public class KinematicCharacterMotor : MonoBehaviour
    {
        // Gap kept between the capsule and what it touches, so resting contacts are not overlaps.
        const float Skin = 0.01f;
        // How far below the feet ground still counts when the character was not on stable ground.
        const float GroundProbeDistance = 0.02f;

        public CapsuleCollider Capsule;
        public float CapsuleRadius = 0.5f;
        public float CapsuleHeight = 2f;
        public float CapsuleYOffset = 1f;
        public float MaxStableSlopeAngle = 60f;
        public float MaxStepHeight = 0.5f;
        /// <summary>
        /// This mask stays -1 (every layer) unless the game sets it. Kinematic Character Controller
        /// builds it in Awake from the layer collision matrix for the motor's layer.
        /// </summary>
        public LayerMask CollidableLayers = -1;
        public ICharacterController CharacterController;
        public Rigidbody AttachedRigidbodyOverride;

        public CharacterGroundingReport GroundingStatus;
        public CharacterTransientGroundingReport LastGroundingStatus;
        public Vector3 BaseVelocity;
        public Rigidbody AttachedRigidbody { get; private set; }

        public Vector3 TransientPosition { get; private set; }
        public Quaternion TransientRotation { get; private set; } = Quaternion.identity;
        public Vector3 InitialSimulationPosition { get; private set; }
        public Quaternion InitialSimulationRotation { get; private set; } = Quaternion.identity;

        public Vector3 CharacterUp => TransientRotation * Vector3.up;

        float extraHeight;
        bool mustUnground;
        float mustUngroundTime;
        Vector3 writtenPosition;
        Quaternion writtenRotation = Quaternion.identity;

        void Awake()
        {
            if (Capsule == null) Capsule = GetComponent<CapsuleCollider>();
            if (Capsule == null) Capsule = gameObject.AddComponent<CapsuleCollider>();
            ApplyCapsule();
            SetPositionAndRotation(transform.position, transform.rotation);
        }

        void OnEnable() => KinematicCharacterSystem.RegisterCharacterMotor(this);
        void OnDisable() => KinematicCharacterSystem.UnregisterCharacterMotor(this);

        public void SetCapsuleDimensions(float radius, float height, float yOffset)
        {
            CapsuleRadius = radius;
            CapsuleHeight = Mathf.Max(height, radius * 2f);
            CapsuleYOffset = yOffset;
            ApplyCapsule();
        }

        // Game addition: grows (or shrinks) the capsule by extraHeight above its set dimensions, keeping its bottom in place.
        public void UpdateCapsuleHeight(float extraHeight)
        {
            this.extraHeight = extraHeight;
            ApplyCapsule();
        }

        void ApplyCapsule()
        {
            float height = Mathf.Max(CapsuleHeight + extraHeight, CapsuleRadius * 2f);
            Capsule.radius = CapsuleRadius;
            Capsule.height = height;
            Capsule.direction = 1;
            Capsule.center = new Vector3(0f, CapsuleYOffset - CapsuleHeight * 0.5f + height * 0.5f, 0f);
        }

        /// <summary>
        /// bypassInterpolation is ignored, and this stub never interpolates, so every call acts as
        /// true does in Kinematic Character Controller.
        /// </summary>
        public void SetPosition(Vector3 position, bool bypassInterpolation = true)
        {
            transform.position = position;
            TransientPosition = InitialSimulationPosition = writtenPosition = position;
        }

        public void SetRotation(Quaternion rotation, bool bypassInterpolation = true)
        {
            transform.rotation = rotation;
            TransientRotation = InitialSimulationRotation = writtenRotation = rotation;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool bypassInterpolation = true)
        {
            SetPosition(position, bypassInterpolation);
            SetRotation(rotation, bypassInterpolation);
        }

        public void SetTransientPosition(Vector3 position) => TransientPosition = position;

        public void ForceUnground(float time = 0.1f)
        {
            mustUnground = true;
            mustUngroundTime = time;
        }

        // The direction turned into the surface's plane, keeping its heading around the character's up.
        public Vector3 GetDirectionTangentToSurface(Vector3 direction, Vector3 surfaceNormal)
        {
            Vector3 side = Vector3.Cross(direction, CharacterUp);
            return Vector3.Cross(surfaceNormal, side).normalized;
        }

        public int CharacterOverlap(Vector3 position, Quaternion rotation, Collider[] overlappedColliders, LayerMask layers, QueryTriggerInteraction triggerInteraction, float inflate = 0f)
        {
            CapsuleEnds(position, rotation, out Vector3 bottom, out Vector3 top);
            int found = Physics.OverlapCapsuleNonAlloc(bottom, top, Capsule.radius + inflate, overlappedColliders, layers, triggerInteraction);
            int kept = 0;
            for (int i = 0; i < found; i++)
                if (IsValidCollider(overlappedColliders[i])) overlappedColliders[kept++] = overlappedColliders[i];
            return kept;
        }

        void CapsuleEnds(Vector3 position, Quaternion rotation, out Vector3 bottom, out Vector3 top)
        {
            float half = Capsule.height * 0.5f - Capsule.radius;
            bottom = position + rotation * (Capsule.center + Vector3.down * half);
            top = position + rotation * (Capsule.center + Vector3.up * half);
        }

        bool IsValidCollider(Collider collider)
            => collider != null && !collider.transform.IsChildOf(transform)
               && (CharacterController == null || CharacterController.IsColliderValidForCollisions(collider));

        /// <summary>
        /// No overlap resolution runs at the start of a step here, so a capsule already inside a
        /// collider is not pushed out, unlike Kinematic Character Controller. Only sinking into the
        /// floor is undone, at the end of the step.
        /// </summary>
        internal void Simulate(float deltaTime, int step)
        {
            if (CharacterController == null || deltaTime <= 0f) return;

            // Something outside the motor moved the object: continue from there.
            if (transform.position != writtenPosition) TransientPosition = transform.position;
            if (transform.rotation != writtenRotation) TransientRotation = transform.rotation;
            InitialSimulationPosition = TransientPosition;
            InitialSimulationRotation = TransientRotation;
            LastGroundingStatus.CopyFrom(GroundingStatus);

            CharacterController.BeforeCharacterUpdate(deltaTime);

            // Ride the body under the feet (or the one forced by the game) through its move this step.
            AttachedRigidbody = AttachedRigidbodyOverride != null ? AttachedRigidbodyOverride : GroundBody();
            // Only position is carried here. The character's rotation does not turn with a
            // rotating mover, as it does in Kinematic Character Controller.
            if (AttachedRigidbody != null)
            {
                var mover = AttachedRigidbody.GetComponent<PhysicsMover>();
                if (mover != null) TransientPosition = mover.Carry(TransientPosition, step);
            }

            ProbeGround(deltaTime);
            CharacterController.PostGroundingUpdate(deltaTime);

            Quaternion rotation = TransientRotation;
            CharacterController.UpdateRotation(ref rotation, deltaTime);
            TransientRotation = rotation;

            Vector3 velocity = BaseVelocity;
            CharacterController.UpdateVelocity(ref velocity, deltaTime);
            BaseVelocity = Move(velocity, deltaTime);
            PlayerData.CharacterMotorVelocity = BaseVelocity;
            LeaveGroundPenetration();

            CharacterController.AfterCharacterUpdate(deltaTime);

            transform.SetPositionAndRotation(TransientPosition, TransientRotation);
            writtenPosition = transform.position;
            writtenRotation = transform.rotation;
        }

        Rigidbody GroundBody()
        {
            if (!GroundingStatus.IsStableOnGround || GroundingStatus.GroundCollider == null) return null;
            Rigidbody body = GroundingStatus.GroundCollider.attachedRigidbody;
            return body != null && body.GetComponent<PhysicsMover>() != null ? body : null;
        }

        // Casts the lower sphere down from a little above the feet. gap is the height of the feet above the hit ground (negative when sunk in).
        bool CastGround(Vector3 position, float maxGap, out RaycastHit hit, out float gap)
        {
            Vector3 up = CharacterUp;
            float radius = Capsule.radius;
            float lift = Mathf.Clamp(Capsule.height - 2f * radius, 0.05f, MaxStepHeight);
            Vector3 origin = position + up * (radius + lift);
            foreach (var candidate in Physics.SphereCastAll(origin, radius, -up, lift + maxGap, CollidableLayers, QueryTriggerInteraction.Ignore))
            {
                if (!IsValidCollider(candidate.collider)) continue;
                hit = candidate;
                gap = candidate.distance - lift;
                return true;
            }
            hit = default;
            gap = 0f;
            return false;
        }

        void ProbeGround(float deltaTime)
        {
            Vector3 up = CharacterUp;
            GroundingStatus = new CharacterGroundingReport { GroundNormal = up, InnerGroundNormal = up, OuterGroundNormal = up };
            if (mustUnground || mustUngroundTime > 0f)
            {
                mustUnground = false;
                mustUngroundTime -= deltaTime;
                GroundingStatus.SnappingPrevented = true;
                return;
            }

            // On stable ground the character follows the ground down steps and slopes; in the air only touching ground counts.
            bool wasStable = LastGroundingStatus.IsStableOnGround;
            float snapGap = Skin + (wasStable ? Mathf.Max(Capsule.radius, MaxStepHeight) : GroundProbeDistance);
            if (!CastGround(TransientPosition, snapGap, out RaycastHit hit, out float gap)) return;

            var report = new HitStabilityReport { IsStable = Vector3.Angle(up, hit.normal) <= MaxStableSlopeAngle };
            CharacterController.OnGroundHit(hit.collider, hit.normal, hit.point, ref report);
            CharacterController.ProcessHitStabilityReport(hit.collider, hit.normal, hit.point, TransientPosition, TransientRotation, ref report);
            if (!report.IsStable && gap > Skin + GroundProbeDistance) return;

            GroundingStatus.FoundAnyGround = true;
            GroundingStatus.IsStableOnGround = report.IsStable;
            GroundingStatus.GroundNormal = GroundingStatus.InnerGroundNormal = GroundingStatus.OuterGroundNormal = hit.normal;
            GroundingStatus.GroundCollider = hit.collider;
            GroundingStatus.GroundPoint = hit.point;
            if (report.IsStable) TransientPosition -= up * (gap - Skin);
        }

        bool Sweep(Vector3 position, Vector3 direction, float distance, out RaycastHit hit)
        {
            CapsuleEnds(position, TransientRotation, out Vector3 bottom, out Vector3 top);
            foreach (var candidate in Physics.CapsuleCastAll(bottom, top, Capsule.radius, direction, distance + Skin, CollidableLayers, QueryTriggerInteraction.Ignore))
            {
                if (!IsValidCollider(candidate.collider)) continue;
                hit = candidate;
                return true;
            }
            hit = default;
            return false;
        }

        // Moves by velocity * deltaTime, sliding along what it hits; returns the velocity left after the hits.
        Vector3 Move(Vector3 velocity, float deltaTime)
        {
            Vector3 remaining = velocity * deltaTime;
            for (int i = 0; i < 4 && remaining.sqrMagnitude > 1e-12f; i++)
            {
                float distance = remaining.magnitude;
                Vector3 direction = remaining / distance;
                if (!Sweep(TransientPosition, direction, distance, out RaycastHit hit))
                {
                    TransientPosition += remaining;
                    break;
                }

                var report = new HitStabilityReport { IsStable = Vector3.Angle(CharacterUp, hit.normal) <= MaxStableSlopeAngle };
                if (!report.IsStable && GroundingStatus.IsStableOnGround && TryStepUp(direction, distance)) break;

                CharacterController.OnMovementHit(hit.collider, hit.normal, hit.point, ref report);
                float travel = Mathf.Max(hit.distance - Skin, 0f);
                TransientPosition += direction * travel;
                remaining = Vector3.ProjectOnPlane(direction * (distance - travel), hit.normal);
                if (Vector3.Dot(velocity, hit.normal) < 0f) velocity = Vector3.ProjectOnPlane(velocity, hit.normal);
            }
            return velocity;
        }

        // A low obstacle while walking: move over it at step height, then settle onto its top.
        bool TryStepUp(Vector3 direction, float distance)
        {
            Vector3 up = CharacterUp;
            Vector3 raised = TransientPosition + up * MaxStepHeight;
            if (CharacterOverlap(raised, TransientRotation, new Collider[8], CollidableLayers, QueryTriggerInteraction.Ignore) > 0) return false;
            if (Sweep(raised, direction, distance, out _)) return false;
            Vector3 moved = raised + direction * distance;
            if (!CastGround(moved, MaxStepHeight + Skin, out RaycastHit ground, out float gap) || Vector3.Angle(up, ground.normal) > MaxStableSlopeAngle) return false;
            TransientPosition = moved - up * (gap - Skin);
            return true;
        }

        // Never ends a step sunk into a floor.
        void LeaveGroundPenetration()
        {
            if (CastGround(TransientPosition, 0f, out _, out float gap) && gap < 0f)
                TransientPosition -= CharacterUp * (gap - Skin);
        }
    }
}
