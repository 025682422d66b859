/*
 * Feeds another object's pose into the filter chain. doFollow reads the target's position and
 * rotation each frame, passes them through the overridable doCopyPosition and doCopyRotation
 * hooks, and stores the results. The _doFilter overloads return those stored values in place of
 * the incoming ones. The results can also be written straight onto this object's transform, in
 * local or world space. Reading happens in Update or in LateUpdate, depending on
 * _changeOnLateUpdate.
 */
using ARM.transform.filters.abstracts;
using UnityEngine;

public class CopyPositionAngleFilter : TransformPositionAngleFilterAbstract {

	public GameObject gameObjectToCopy;
	public bool readGlobalPosition = false;
    public bool writeGlobalPosition = false;

	public bool copyPosition = true;
	public bool copyAngle = true;

    public bool _changeOnLateUpdate;
    public bool TransformThisObjectToo = false;

    /// <summary>
    /// Filled by doFollow. _doFilter returns whatever the most recent doFollow left here, or the
    /// default value before any follow has run with a target.
    /// </summary>
    private Quaternion rotationToSend;
    private Vector3 positionToSend;

    public Vector3 debugCurrent;
    public Vector3 debugNext;
    
    protected override Quaternion _doFilter(Quaternion currentValue, Quaternion nextValue) {
        // With copyAngle off, the incoming rotation passes through unchanged.
        if (!this.copyAngle) return nextValue;
        return this.rotationToSend;
    }

    protected override Vector3 _doFilter(Vector3 currentValue, Vector3 nextValue) {
        this.debugCurrent = currentValue;
        this.debugNext = nextValue;
        if(!this.copyPosition ) return nextValue;
        return this.positionToSend;
    }

    // Update is called once per frame
    void Update () {

		if (!this._changeOnLateUpdate ) {
			this.doFollow();
		}
	}
	
	void LateUpdate() {
		if(this._changeOnLateUpdate ) {
			this.doFollow();
		}
	}
	
	void doFollow(){
		// When _active is false, the stored pose is not refreshed.
		if(!this._active) return;
		
        if (!this.copyPosition && !this.copyAngle) {
            return;
        }
        if (this.gameObjectToCopy != null) {

            Vector3 gameObjectToCopyPosition = this.gameObjectToCopy.transform.localPosition;

            // readGlobalPosition picks world or local space for both position and rotation.
            if(this.readGlobalPosition ) {
                gameObjectToCopyPosition = this.gameObjectToCopy.transform.position;
            }

            Quaternion gameObjectToCopyRotation = this.gameObjectToCopy.transform.localRotation;

            if (this.readGlobalPosition) {
                gameObjectToCopyRotation= this.gameObjectToCopy.transform.rotation;
            }

            if (this.copyPosition) {
                this.positionToSend = this.doCopyPosition(gameObjectToCopyPosition);
            }

            if (this.copyAngle) {
                this.rotationToSend = this.doCopyRotation(gameObjectToCopyRotation);
            }

            // Writes only what its copy flag lets through.
            if (this.TransformThisObjectToo) {
                if (this.writeGlobalPosition) {
                    if (this.copyPosition) this.transform.position = positionToSend;
                    if (this.copyAngle) this.transform.rotation = rotationToSend;
                } else {
                    if (this.copyPosition) this.transform.localPosition = positionToSend;
                    if (this.copyAngle) this.transform.localRotation = rotationToSend;
                }
            }
        }
	}

    /// <summary>
    /// Hooks for subclasses; the base version returns the same components unchanged.
    /// </summary>
    protected virtual Quaternion doCopyRotation(Quaternion rot) {
        return new Quaternion(rot.x, rot.y, rot.z, rot.w);
    }

    protected virtual Vector3 doCopyPosition(Vector3 pos) {
        return new Vector3(pos.x, pos.y, pos.z);
    }
}
