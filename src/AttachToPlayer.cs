/*
 * Moves this object each frame to the player's position on the axes picked by the FollowAxis
 * flags, then adds offset to the result.
 */
using System;
using UnityEngine;

public class AttachToPlayer : MonoBehaviour {
    [Flags]
    public enum FollowAxis {
        None = 0,
        X = 1 << 0,
        Y = 1 << 1,
        Z = 1 << 2,
        All = X | Y | Z
    }

    public FollowAxis axis = FollowAxis.All;
    public Vector3 offset;

    private Transform player;

    void Start() {
        // The player's transform is cached once here, and Update does nothing while it is null.
        player = PlayerController.Instance.transform;
    }

    void Update() {
        if (player == null) return;

        var pos = transform.position;

        // Each axis is tested with a bitwise AND, so All, which combines X, Y and Z, copies all
        // three.
        if ((axis & FollowAxis.X) != 0) pos.x = player.position.x;
        if ((axis & FollowAxis.Y) != 0) pos.y = player.position.y;
        if ((axis & FollowAxis.Z) != 0) pos.z = player.position.z;

        transform.position = pos + offset;
    }
}
