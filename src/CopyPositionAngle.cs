/*
 * Makes this object follow another by copying its position and rotation every frame, either in
 * world space or as raw local values. The copy runs in Update, or in LateUpdate when
 * _changeOnLateUpdate is set, so that it sees the target after other Update calls have moved it.
 */
using UnityEngine;

public class CopyPositionAngle : MonoBehaviour {

	public GameObject gameObjectToCopy;
	public bool globalPosition = false;
	public bool copyPosition = true;
	public bool copyAngle = true;

    public bool _changeOnLateUpdate;

	// Use this for initialization
	void Start () {
	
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

        if (!this.copyPosition && !this.copyAngle) {
            return;
        }
        if (this.gameObjectToCopy != null) {
            if (this.globalPosition) {
                
                if(this.copyPosition) this.transform.position = this.gameObjectToCopy.transform.position;

                if(this.copyAngle)  this.transform.rotation = this.gameObjectToCopy.transform.rotation;

                return;
            }

            // Local values are copied as plain numbers, so the two objects line up in the world
            // only when their parents do.
            if (this.copyPosition) this.transform.localPosition = this.gameObjectToCopy.transform.localPosition;
            if (this.copyAngle)  this.transform.localRotation = this.gameObjectToCopy.transform.localRotation;
        }
	}
}
