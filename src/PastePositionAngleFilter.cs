/*
 * Copies this object's position and rotation onto objectToPaste every Update, or every LateUpdate
 * when _changeOnLateUpdate is set. The read space and the write space are chosen separately, so
 * with readGlobalPosition on and writeGlobalPosition off, this object's world position becomes the
 * target's local position. The virtual copy methods let subclasses alter the values on the way.
 */
using UnityEngine;

public class PastePositionAngleFilter : MonoBehaviour
{

    public GameObject objectToPaste;
    public bool copyPosition = true;
    public bool copyAngle = true;
    public bool
        readGlobalPosition = false,
        writeGlobalPosition = false,
        _changeOnLateUpdate = false,
        _active = true;
    

    void Update()
    {
        if (this._changeOnLateUpdate == false) this.doFollow();
    }

    void LateUpdate()
    {
        if (this._changeOnLateUpdate == true) this.doFollow();
    }

    void doFollow()
    {
        if (this._active == false) return;
        if (this.copyPosition == false && this.copyAngle == false) return;

        Vector3 positionSource = this.transform.localPosition;
        if (this.readGlobalPosition == true) positionSource = this.transform.position;

        Quaternion rotationSource = this.transform.localRotation;
        if (this.readGlobalPosition == true) rotationSource = this.transform.rotation;

        // Unity's object truth test, which is false when the reference is unassigned or the object
        // has been destroyed.
        if (this.objectToPaste) {

            if (this.writeGlobalPosition == true)
            {
                if (this.copyPosition == true) objectToPaste.transform.position = this.doCopyPosition(positionSource);
                if (this.copyAngle == true) objectToPaste.transform.rotation = this.doCopyRotation(rotationSource);
            }
            else
            {
                if (this.copyPosition == true) objectToPaste.transform.localPosition = this.doCopyPosition(positionSource);
                if (this.copyAngle == true) objectToPaste.transform.localRotation = this.doCopyRotation(rotationSource);
            }

        }
    }

    protected virtual Quaternion doCopyRotation(Quaternion rot)
    {
        return new Quaternion(rot.x, rot.y, rot.z, rot.w);
    }

    protected virtual Vector3 doCopyPosition(Vector3 pos)
    {
        return new Vector3(pos.x, pos.y, pos.z);
    }
}
