/*
 * A water trigger that tracks whether the player is inside and how far the player's origin sits
 * below a plane. The plane passes through this object's position with transform.up as its normal.
 * On entry it sets the footstep water flag and, if the player is deep enough, starts swimming and
 * calls EnterWater. Each physics step while the player is inside, it sets swimming and passes the
 * depth, or 0, to the controller. Leaving the trigger or disabling this object resets everything.
 */
using UnityEngine;

public class WaterLogic : MonoBehaviour
{
    PlayerController controller => PlayerController.Instance;

    bool isInside;

    private void FixedUpdate()
    {
        if (isInside)
        {
            float getPlayerDepth = GetPlayerDepthRelativeToWaterSurface();

            // Example: with a flat surface at y = 10, a player at y = 8 is 2 deep and swims; at y
            // = 9 the depth is 1 and the player does not swim.
            if (getPlayerDepth > 1.45)
            {
                PlayerData.instace.isSwimming = true;
                controller.UpdateWaterHeight(getPlayerDepth);
            }
            else
            {
                PlayerData.instace.isSwimming = false;
                controller.UpdateWaterHeight(0);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged Player count.
        if (!other.CompareTag("Player")) { return; }

        isInside = true;
        float getPlayerDepth = GetPlayerDepthRelativeToWaterSurface();

        if (FootStepsController.Instance != null)
        {
            FootStepsController.Instance.inWater = true;
        }

        if (getPlayerDepth > 1.45f)
        {
            PlayerData.instace.isSwimming = true;
            controller.UpdateWaterHeight(getPlayerDepth);
            // EnterWater is called only here, so if the player is not deep enough on entry and
            // crosses 1.45 later in FixedUpdate, it is not called.
            controller.EnterWater();
        }
    }

    private void OnDisable()
    {
        // Cleans up only while the player is inside, so disabling an empty volume leaves the
        // player's state alone.
        if (isInside)
        {
            PlayerExit();
        }
    }

    public void PlayerExit()
    {
        if (FootStepsController.Instance != null)
        {
            FootStepsController.Instance.inWater = false;
        }

        controller.UpdateWaterHeight(0);
        soundAvaliable = true;
        isInside = false;
        PlayerData.instace.isSwimming = false;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerExit();
        }
    }

    bool soundAvaliable = true;

    public float GetPlayerDepthRelativeToWaterSurface()
    {
        Vector3 waterNormal = transform.up;
        Vector3 projectedPoint = ProjectPointOntoPlane(controller.transform.position, transform.position, waterNormal);
        // Positive below the plane; Max clamps any point above the surface to 0.
        float depth = Vector3.Dot(-waterNormal, (controller.transform.position - projectedPoint));
        return Mathf.Max(0, depth);
    }

    private Vector3 ProjectPointOntoPlane(Vector3 point, Vector3 planePoint, Vector3 planeNormal)
    {
        // Signed distance along the normal; transform.up is unit length, so this is in world
        // units.
        float distance = Vector3.Dot(point - planePoint, planeNormal);
        Vector3 projectedPoint = point - planeNormal * distance;
        return projectedPoint;
    }

    private void OnDrawGizmosSelected()
    {
        if (controller != null)
        {
            Vector3 waterNormal = transform.up;
            Vector3 projectedPoint = ProjectPointOntoPlane(controller.transform.position, transform.position, waterNormal);
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(projectedPoint, 0.1f);
            Gizmos.DrawLine(controller.transform.position, projectedPoint);
        }
    }
}
