/*
 * Hands positions and rotations to optional history-based filters, each of which first records the
 * incoming value and then computes the output; without a filter the value passes through. Whether
 * each filter is present is checked once in Start, and both filters are reset when _Off runs,
 * before the base switch-off.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;
using ARM.transform.filters.abstracts.histories;

namespace ARM.transform.filters {
    public class HistorySituationCamera : TransformPositionAngleFilterAbstract {

        public HistoryPositionFilterAbstract positionFilter;
        public HistoryAngleFilterAbstract angleFilter;

        public bool _hasPositionFilter = false;
        public bool _hasAngleFilter = false;

        public bool _isActive = false;

            private void Start()
        {

            // A filter assigned after Start is not used, because only these flags are checked
            // later.
            if(this.positionFilter != null) this._hasPositionFilter = true;
            if(this.angleFilter != null) this._hasAngleFilter = true;

            this._init();
        }

        private void Update()
        {
            // Mirrors the inherited active state into a public field each frame.
            this._isActive = this._active;
        }

        protected override void _Off()
        {
            this.resetFilters();
            base._Off();
        }

        public void resetFilters()
        {
            if (this._hasPositionFilter) this.positionFilter.reset(); 
            if (this._hasAngleFilter) this.angleFilter.reset();
        }

        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue)
        {
            if (this._hasPositionFilter) {
                // Saving before filtering means the filter already holds nextValue when it
                // computes the result.
                this.positionFilter.save(nextValue);
                return this.positionFilter.filter(last, nextValue);
            }
            return nextValue;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue)
        {
            if (this._hasAngleFilter) {
                this.angleFilter.save(nextValue);
                return this.angleFilter.filter(last, nextValue);
            }
            return nextValue;
        }
    }
}
