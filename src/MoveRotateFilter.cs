/*
 * Follows a source object. Each Update, or each LateUpdate when _changeOnLateUpdate is set, it
 * reads the source's local or world position and rotation, adds fixed offsets, and stores the
 * results. The overridden _doFilter methods then return those stored values instead of their input
 * for whichever of position and rotation is enabled, and TransformThisObjectToo also writes them
 * onto this object. The source defaults to this object itself.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;

public class MoveRotateFilter : TransformPositionAngleFilterAbstract {

    public GameObject gameObjectToMove;
    public bool movePosition = true;
    public bool moveAngle = true;
    public bool readGlobalPosition = false;
    public bool writeGlobalPosition = false;
    public bool _changeOnLateUpdate = false;
    public bool TransformThisObjectToo = false;

    public Vector3 forceToMovePosition = Vector3.zero;
    public Vector3 forceToRotate = Vector3.zero;

    /// <summary>
    /// Until doFollow has run with the matching flag on, these keep their defaults: a zero vector
    /// and an all-zero quaternion.
    /// </summary>
    private Quaternion rotationToSend;
    private Vector3 positionToSend;

    public Vector3 debugCurrent;
    public Vector3 debugNext;

    private void Start(){
        if (this.gameObjectToMove == null) this.gameObjectToMove = this.gameObject;
    }

    protected override Quaternion _doFilter(Quaternion currentValue, Quaternion nextValue)
    {
        if(this.moveAngle == false) return nextValue;
        return this.rotationToSend;
    }

    protected override Vector3 _doFilter(Vector3 currentValue, Vector3 nextValue)
    {

        this.debugCurrent = currentValue;
        this.debugNext = nextValue;

        if(this.movePosition == false) return nextValue;
        return this.positionToSend;
    }

    void Update()
    {
        if(this._changeOnLateUpdate == false) this.doFollow();
    }

    void LateUpdate()
    {
        if (this._changeOnLateUpdate == true) this.doFollow();
    }

    void doFollow()
    {
        // While the inherited active flag is off, the source is not read and the stored values
        // stay as last computed.
        if (_active == false) return;
        if (this.movePosition == false && this.moveAngle == false) return;
        if(this.gameObjectToMove != null){

            Vector3 positionSource = this.gameObjectToMove.transform.localPosition;
            if (this.readGlobalPosition == true) positionSource = this.gameObjectToMove.transform.position;

            Quaternion rotationSource = this.gameObjectToMove.transform.localRotation;
            // readGlobalPosition picks world or local space for both position and rotation.
            if (this.readGlobalPosition == true) rotationSource = this.gameObjectToMove.transform.rotation;
            
            if (this.movePosition == true) this.positionToSend = this.doMovePosition(positionSource);
            if(this.moveAngle == true) this.rotationToSend = this.doRotate(rotationSource);

            if (this.TransformThisObjectToo == true)
            {
                // Both stored values are written even when movePosition or moveAngle is off, so a
                // disabled value is written as its last computed or default value.
                if (this.writeGlobalPosition == true)
                {
                    this.transform.position = positionToSend;
                    this.transform.rotation = rotationToSend;
                }
                else
                {
                    this.transform.localPosition = positionToSend;
                    this.transform.localRotation = rotationToSend;
                }
            }
        }
    }

    /// <summary>
    /// Adds forceToRotate to the source's Euler angles: a source of (0, 90, 0) with forceToRotate
    /// (0, 10, 0) gives (0, 100, 0). A zero offset returns a copy of the input unchanged.
    /// </summary>
    protected virtual Quaternion doRotate(Quaternion rot)
    {
        if (this.forceToRotate != Vector3.zero)
        {
            Vector3 euler = rot.eulerAngles;
            return Quaternion.Euler(new Vector3(
                euler.x + this.forceToRotate.x,
                euler.y + this.forceToRotate.y,
                euler.z + this.forceToRotate.z
            ));
        }
        return new Quaternion(rot.x,rot.y,rot.z,rot.w);
    }

    /// <summary>
    /// Offsets the source position: (1, 2, 3) with forceToMovePosition (0, 1, 0) gives (1, 3, 3).
    /// </summary>
    protected virtual Vector3 doMovePosition(Vector3 pos)
    {
        if (this.forceToMovePosition != Vector3.zero) {
            return new Vector3(
                pos.x + this.forceToMovePosition.x,
                pos.y + this.forceToMovePosition.y,
    pos.z + this.forceToMovePosition.z
            );
        }
        return new Vector3(pos.x, pos.y, pos.z);
    }
}
