/*
 * Fires a pooled projectile along a quadratic Bezier arc toward a point picked by one of four
 * aiming modes. OnStart caches the pool and the shooter transform on the first run, and refreshes
 * target data whenever the shared target changes. OnUpdate takes a projectile, places it at the
 * launch point, gets the landing spot from GetDestinationPosition, and starts ShootProjectileCo on
 * the projectile. GetDestinationPosition can lead a moving target, scatter the point and snap it
 * onto the NavMesh. The task succeeds at once, while the flight, the impact events and the return
 * to the pool happen over later frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController
{
    [TaskCategory("GolemRage")]
    [TaskDescription("Shoots a projectile")]
    public class ShootProjectile : Action
    {
        /// <summary>
        /// ReachTarget aims at the target. ReachTargetXOnly does too, but ignores the target's z
        /// velocity when leading. StraightFrontToTargetDistance takes the target's x and y with the
        /// shooter's z. StraightFrontToFixedDistance lands projectileFixedDistance along x in the
        /// facing direction.
        /// </summary>
        public enum ShootMethod
        {
            ReachTarget,
            ReachTargetXOnly,
            StraightFrontToTargetDistance,
            StraightFrontToFixedDistance
        }

        public SharedGameObject shooterBody;

        public SharedGameObject targetToShoot;
        public SharedFloat projectileFixedDistance = 1f;
        /// <summary>
        /// Scales only the flight-time estimate used to lead a target; the real flight in
        /// ShootProjectileCo ignores it.
        /// </summary>
        public SharedFloat projectileDistanceCoef = 1f;
        public ShootMethod shootMethod = ShootMethod.ReachTarget;

        /// <summary>
        /// Chooses the direction for the fixed-distance mode. It is toggled, together with a FlipX
        /// call on flipScriptObj's FlipAbstract, when a led shot lands on the shooter's other side.
        /// </summary>
        public SharedBool isFacingRight;
        public SharedGameObject flipScriptObj;
        public SharedGameObject projectilePrefab;
        public SharedTransform shootStartPositionTransform;
        public SharedBool anticipateTargetMoves;
        public SharedBool useNavMeshLimits;
        /// <summary>
        /// Only its bounds' x and z sizes matter, as a random spread around ReachTarget
        /// destinations.
        /// </summary>
        public Collider randomImpactArea;

        public SharedGameObject projectileInstance;

        /// <summary>
        /// Filled on the first OnStart together with shooterBodyTransform; later changes to
        /// projectilePrefab or shooterBody are not picked up.
        /// </summary>
        private Pool projectilePool;

        private Transform shooterBodyTransform;
        private GameObject prevTargetToShoot;
        private Transform targetToShootTransform;
        /// <summary>
        /// Dereferenced when leading a target, so anticipateTargetMoves needs a Rigidbody on the
        /// target or one of its children.
        /// </summary>
        private Rigidbody targetRigidbody;

        public override void OnStart()
        {
            if (projectilePool == null) {
                projectilePool = Pools.GetPool(projectilePrefab.Value, true);
                shooterBodyTransform = shooterBody.Value.transform;
            }

            GameObject newTargetToShoot = targetToShoot.Value;
            // Target data is refreshed only when the shared target changes. The rigidbody is used
            // only to lead ReachTarget shots and is looked up for each new target: own component
            // first, then children.
            if (newTargetToShoot != prevTargetToShoot) {
                prevTargetToShoot = newTargetToShoot;
                targetToShootTransform = newTargetToShoot.transform;
                if (shootMethod == ShootMethod.ReachTarget || shootMethod == ShootMethod.ReachTargetXOnly) {
                    targetRigidbody = newTargetToShoot.GetComponent<Rigidbody>();
                    if (targetRigidbody == null) {
                        targetRigidbody = newTargetToShoot.GetComponentInChildren<Rigidbody>();
                    }
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            TaskStatus retStatus = TaskStatus.Success;

            if (projectilePool != null) {
                GameObject projectile = projectilePool.GetObject();
                if (projectile != null) {
                    if (projectileInstance != null) {
                        projectileInstance.Value = projectile;
                    }
                    ProjectileAttack attackProjectile = projectile.GetComponent<ProjectileAttack>();
                    if (attackProjectile != null) {
                        // Set before the coroutine starts, because the coroutine captures this
                        // position as the arc's origin.
                        attackProjectile.transform.position = shootStartPositionTransform != null ? shootStartPositionTransform.Value.position : shooterBodyTransform.position;
                        Vector3 destinationPosition = GetDestinationPosition(attackProjectile);
                        // Hosted by the projectile's own component, so the flight outlives this
                        // task and stops if that object is deactivated.
                        attackProjectile.StartCoroutine(ShootProjectileCo(attackProjectile, destinationPosition));
                    } else {
                        Debug.LogWarning("ShootProjectile: Projectile component not found.");
                    }
                } else {
                    Debug.LogWarning("Unable to shoot, no projectile available in pool");
                    retStatus = TaskStatus.Failure;
                }
            } else {
                Debug.LogWarning("Unable to shoot, no projectilePool found for prefab: " + projectilePrefab.Value.name);
                retStatus = TaskStatus.Failure;
            }

            return retStatus;
        }

        public Vector3 GetDestinationPosition(ProjectileAttack projectileAttack)
        {
            Vector3 destinationPosition = Vector3.zero;

            switch (shootMethod) {
                case ShootMethod.ReachTarget:
                case ShootMethod.ReachTargetXOnly:
                    if (anticipateTargetMoves.Value) {
                        destinationPosition = GetAnticipatedTargetDestination(projectileAttack);
                    } else {
                        destinationPosition = targetToShootTransform.position;
                    }
                    // A uniform spread over the area's horizontal size, added after leading. For
                    // example, a box 4 wide and 2 deep shifts x by up to 2 and z by up to 1 either
                    // way.
                    if (randomImpactArea != null) {
                        Bounds areaBounds = randomImpactArea.bounds;
                        float halfAreaSizeX = areaBounds.size.x / 2;
                        float halfAreaSizeZ = areaBounds.size.z / 2;
                        destinationPosition.x += Random.Range(-halfAreaSizeX, halfAreaSizeX);
                        destinationPosition.z += Random.Range(-halfAreaSizeZ, halfAreaSizeZ);
                    }
                    break;
                case ShootMethod.StraightFrontToTargetDistance:
                    destinationPosition = targetToShootTransform.position;
                    destinationPosition.z = shooterBodyTransform.position.z;
                    break;
                case ShootMethod.StraightFrontToFixedDistance:
                    destinationPosition = shooterBodyTransform.position;
                    // A shooter at x 5 with distance 3 lands at x 8 facing right and at x 2 facing
                    // left; y and z stay the shooter's.
                    int facingDir = isFacingRight.Value ? 1 : -1;
                    destinationPosition.x += facingDir * projectileFixedDistance.Value;
                    break;
            }

            if (useNavMeshLimits.Value) {
                int sampleLimit = 0;
                const int sampleLimitMax = 3;
                bool isSampleInNavmesh = false;
                const float initialSampleRange = 10f;
                // Takes at most three NavMesh samples within 10 units. Each miss halves the whole
                // vector, pulling it toward the world origin rather than the shooter: (40,0,8) is
                // tried, then (20,0,4), then (10,0,2).
                while (!isSampleInNavmesh && sampleLimit < sampleLimitMax) {
                    UnityEngine.AI.NavMeshHit hit;
                    if (UnityEngine.AI.NavMesh.SamplePosition(destinationPosition, out hit, initialSampleRange, UnityEngine.AI.NavMesh.AllAreas)) {
                        destinationPosition = hit.position;
                        isSampleInNavmesh = true;
                    } else {
                        destinationPosition = destinationPosition / 2f;
                        sampleLimit++;
                    }
                }
                // After three misses the returned point is the last halving, (5,0,1) in that
                // example, and it is not snapped onto the NavMesh.
                if (sampleLimit >= sampleLimitMax) {
                    Debug.LogWarning("Shoot projectile out of navmesh bounds!!");
                }
            }

            return destinationPosition;
        }

        /// <summary>
        /// Predicts where the target will be on landing, assuming its horizontal velocity holds,
        /// then turns the shooter toward that point.
        /// </summary>
        private Vector3 GetAnticipatedTargetDestination(ProjectileAttack projectileAttack)
        {
            Projectile projectile = projectileAttack.Projectile;
            Vector3 computedDestination = Vector3.zero;
            Vector3 velocity = targetRigidbody.velocity;
            velocity.y = 0f;
            // Vertical speed is dropped, and x speed is capped only in the positive direction; a
            // negative x passes through Min unchanged.
            velocity.x = Mathf.Min(velocity.x, 7.745f);
            if (shootMethod == ShootMethod.ReachTargetXOnly) {
                velocity.z = 0f;
            }
            Vector3 aimedPosition = targetToShootTransform.position;
            bool useFixedHeight = projectile.useFixedCurveHeight;
            // Fixed-height arcs take one pass, others four. Later passes measure from the shooter to
            // the previous prediction.
            int maxIterations = useFixedHeight ? 1 : 4;
            for (int iteration = 0; iteration < maxIterations; iteration++) {
                float distance = Vector3.Distance(shooterBodyTransform.position, aimedPosition);
                float curveHeight = 0f;
                if (useFixedHeight) {
                    curveHeight = projectile.fixedCurveHeight;
                } else {
                    curveHeight = distance * projectile.heightToDistanceRatio;
                }
                // Models the flight as two straight legs from each end to the peak height over the
                // midpoint. Distance 8 and height 3 give sqrt(16 + 9) × 2 = 10; at speed 5 that is
                // a 2 s flight, so a target moving 1.5 along x is led by 3.
                float distanceToImpact = Mathf.Sqrt(Mathf.Pow(distance / 2, 2) + Mathf.Pow(curveHeight, 2)) * 2;
                distanceToImpact *= projectileDistanceCoef.Value;
                float time = distanceToImpact / projectile.speed;
                Vector3 distanceVector = velocity * time;
                // Each pass offsets the target's current position; only the distance used for
                // timing is refined.
                computedDestination = targetToShootTransform.position + distanceVector;
                aimedPosition = computedDestination;
            }

            Vector3 predictedImpactDirection = (computedDestination - shooterBodyTransform.position).normalized;
            predictedImpactDirection.z = 0;
            predictedImpactDirection.y = 0;
            // Only the sign of x counts. A point left of the shooter while facing right, or level
            // with or right of it while facing left, flips the shared flag and calls FlipX. Other
            // aiming modes never turn the shooter.
            if ((predictedImpactDirection.x < 0 && isFacingRight.Value) || (predictedImpactDirection.x >= 0 && !isFacingRight.Value)) {
                isFacingRight.Value = !isFacingRight.Value;
                FlipAbstract flipScript = flipScriptObj.Value.GetComponent<FlipAbstract>();
                flipScript.FlipX();
            }

            return computedDestination;
        }

        public override void OnReset()
        {
        }

        /// <summary>
        /// Moves the projectile each frame along a quadratic Bezier from its current position to
        /// targetPosition. projected tilts the arc height off the main camera's forward, and
        /// handlesRotation turns the rotated object from startAngle to endAngle.
        /// </summary>
        public static IEnumerator ShootProjectileCo(ProjectileAttack projectileAttack, Vector3 targetPosition, 
            bool projected = false, bool handlesRotation = true) 
        {
            projectileAttack.onStartShoot.Invoke();

            Projectile projectile = projectileAttack.Projectile;
            Transform projectileTransform = projectileAttack.transform;

            Vector3 originPosition = projectileAttack.transform.position;
            // Flattens the shot by writing into the shared Projectile settings, so later shots
            // from this projectile also fly with no height.
            if (projectileAttack.Projectile.lockY) {
                targetPosition.y = originPosition.y;
                projectile.heightToDistanceRatio = 0f;
                projectile.useFixedCurveHeight = false;
            }
            GameObject groundMarker = null;
            if (projectile.groundMarker != null) {
                groundMarker = Pools.GetFromPool(projectile.groundMarker);
                groundMarker.SetActive(true);
                groundMarker.transform.position = targetPosition;
            }

            Transform transformToRotate = projectile.objectToRotate != null ? projectile.objectToRotate : projectileTransform;
            Vector3 distance = targetPosition - originPosition;
            float distanceMagni = distance.magnitude;

            if (distanceMagni > 0) {
                // Runs when the flight direction on x disagrees with facingRight. The angles are
                // negated with the flip so the tilt mirrors, and the new facing is kept on the
                // Projectile for its next shot.
                if ((distance.x > 0 && !projectile.facingRight) || (distance.x <= 0 && projectile.facingRight)) {
                    transformToRotate.FlipX();
                    projectile.facingRight = !projectile.facingRight;
                    projectile.startAngle *= -1;
                    projectile.endAngle *= -1;
                }

                float curveHeight = projectile.useFixedCurveHeight ? 
                    projectile.fixedCurveHeight : distanceMagni * projectile.heightToDistanceRatio;

                // Sits above the span's midpoint by curveHeight over the target's height: origin
                // (0,0,0) and target (8,2,0) with height 3 give (4,5,0). The curve only reaches
                // halfway to it: at t 0.5, y = 0.25·0 + 0.5·5 + 0.25·2 = 3.
                Vector3 controlPoint = new Vector3(
                    targetPosition.x - distance.x / 2,
                    targetPosition.y + curveHeight, 
                    targetPosition.z - distance.z / 2);
                if (projected) {
                    // Removes the height vector's part along the camera's forward, so with a
                    // tilted camera the bulge shows across the screen; this needs a main camera.
                    Vector3 controlPointY = new Vector3(0, controlPoint.y, 0);
                    Vector3 controlPointXZ = new Vector3(controlPoint.x, 0, controlPoint.z);
                    Vector3 controlPointYProj = Vector3.ProjectOnPlane(controlPointY, Camera.main.transform.forward);
                    controlPoint = controlPointXZ + controlPointYProj;
                }

                // Uses the same length estimate as the leading code, without
                // projectileDistanceCoef. deltaTimeRatio turns seconds into curve progress, so a 2
                // s flight advances t by 0.5 per second.
                float projectileDistanceToImpact = Mathf.Sqrt(Mathf.Pow(distanceMagni/2, 2) + Mathf.Pow(curveHeight, 2)) * 2;
                float duration = projectileDistanceToImpact / projectile.speed;
                float deltaTimeRatio = 1f / duration;

                projectileAttack.impactTrigger = true;

                float bezierTime = 0;
                bool lastStep = false;
                // When t passes 1 it is clamped once, so the final frame sits exactly on
                // targetPosition; the next increment leaves the loop.
                while (bezierTime <= 1) { 
                    float bezierTimeSquared = bezierTime * bezierTime;
                    float distanceFromBeginToControlPoint = 1 - bezierTime;
                    float distanceFromBeginToControlPointSquared = distanceFromBeginToControlPoint * distanceFromBeginToControlPoint;
                    float distanceFromBeginToControlPointByBezierTimeMul2 = distanceFromBeginToControlPoint * bezierTime * 2;

                    // Computes (1-t)²·origin + 2(1-t)t·control + t²·target on each axis.
                    float x = distanceFromBeginToControlPointSquared * originPosition.x + distanceFromBeginToControlPointByBezierTimeMul2 * controlPoint.x + bezierTimeSquared * targetPosition.x;
                    float y = distanceFromBeginToControlPointSquared * originPosition.y + distanceFromBeginToControlPointByBezierTimeMul2 * controlPoint.y + bezierTimeSquared * targetPosition.y;
                    float z = distanceFromBeginToControlPointSquared * originPosition.z + distanceFromBeginToControlPointByBezierTimeMul2 * controlPoint.z + bezierTimeSquared * targetPosition.z;

                    projectileTransform.position = new Vector3(
                        x, y, z
                        );
                    Vector3 euler = transformToRotate.eulerAngles;
                    if (handlesRotation) {
                        // Only z is driven. LerpAngle wraps, so 170 to -170 turns through 180
                        // rather than back through 0.
                        transformToRotate.rotation = Quaternion.Euler(euler.x, euler.y, Mathf.LerpAngle(projectile.startAngle, projectile.endAngle, bezierTime));
                    }

                    bezierTime += Time.deltaTime * deltaTimeRatio;
                    if (bezierTime > 1 && !lastStep) {
                        bezierTime = 1;
                        lastStep = true;
                    }
                    yield return null;
                }
            } else {
                // A zero-length shot skips the flight. Having already fired onStartShoot, it still
                // clears impactTrigger, fires onImpact and returns to the pool after the delay.
                Debug.LogWarning("Shoot projectile distance is 0.");
            }

            if (groundMarker != null) {
                groundMarker.SetActive(false);
                Pools.Send(groundMarker);
            }

            projectileAttack.impactTrigger = false;

            if (projectileAttack.gameObject.activeInHierarchy) {
                projectileAttack.onImpact.Invoke();
            }
            // The projectile lingers for disappearDelay seconds after impact before going back to
            // its pool.
            yield return new WaitForSeconds(projectile.disappearDelay);

            Pools.Send(projectileAttack.gameObject);
        }

    }
}
