/*
 * Sends the target's pose through Math.InvertPosition and Math.InvertRotation before it is stored
 * or written.
 */
using ARM.utils;
using UnityEngine;

public class CopyReversingPositionAngleFilter : CopyPositionAngleFilter{

    protected override  Vector3 doCopyPosition(Vector3 pos) {
        return Math.InvertPosition(pos);
    }

    protected override Quaternion doCopyRotation(Quaternion rot) {
        return Math.InvertRotation(rot);
    }

}
