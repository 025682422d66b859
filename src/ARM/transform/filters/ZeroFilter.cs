/*
 * Replaces each incoming rotation or position with the arCamera's current one, ignoring the values
 * passed in. When keepHistory is on, the filter stores the latest incoming value, and
 * filterCurrent returns that instead of its argument. configByString can only switch history on,
 * and Reset switches it off.
 */
using UnityEngine;

namespace ARM.transform.filters {
	public class ZeroFilter : ARM.transform.filters.abstracts.TransformPositionAngleFilterAbstract, ConfigurableListenerEventInterface   {
		public ZeroFilter(): base() {
		}
		public bool keepHistory = false; 		
		public GameObject arCamera;
		protected Quaternion _lastHistoryRotation;
		protected Vector3 _lastHistoryPosition;
		/// <summary>
		/// The stored value is the unfiltered nextValue, not the camera rotation returned here.
		/// </summary>
		protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue) {
			if (this.keepHistory) {
				this._lastHistoryRotation = nextValue;
			}
			return this.arCamera.transform.rotation;
		}
		protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue) {
			if (this.keepHistory) {
				this._lastHistoryPosition = nextValue;
			}
			return this.arCamera.transform.position;
		}
		public override Quaternion filterCurrent(Quaternion cur) {
			if (!this.keepHistory) {
				return cur;
			}
			return this._lastHistoryRotation;
		}
		public override Vector3 filterCurrent(Vector3 cur) {
			if (!this.keepHistory) {
				return cur;
			}
			return this._lastHistoryPosition;
		}
		public void configByString (string metadata) {
			if (metadata == null || 
				metadata == string.Empty) {
				return;
			}
			bool valueFlag = false;
			// A failed parse leaves valueFlag false, so "false", unparsable text, null and empty
			// input all leave keepHistory unchanged.
			bool.TryParse(metadata, out valueFlag);
			if (valueFlag) {
				this.keepHistory = valueFlag;
			}
		}
		public void Reset () {
			this.keepHistory = false;
		}
	}
}
