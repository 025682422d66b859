using UnityEngine;

namespace ARM.transform.filters.abstracts
{
    /// <summary>
    /// Base of the position/rotation filters. filter(current, next) gives _doFilter(current, next)
    /// while the filter is _active and not byPass, else next. The filters on one GameObject form a
    /// chain in component order: each hands its result, with filterCurrent(current) as the current
    /// value, to the filter after it, so the first filter called (the SlotFilterPlugin in LateUpdate)
    /// runs them all. A filter that is off passes both values on unchanged.
    /// </summary>
    public abstract class TransformPositionAngleFilterAbstract : MonoBehaviour
    {
        public bool _active;
        public bool byPass = false;
        public bool activeByDefault = true;
        public bool DebugFiltering = false;

        /// <summary>
        /// Runs only for filters that declare no Start of their own; those call _init themselves.
        /// </summary>
        private void Start()
        {
            this._init();
        }

        private void OnEnable()
        {
            this._On();
        }

        private void OnDisable()
        {
            this._Off();
        }

        protected virtual void _init()
        {
            this._active = this.activeByDefault;
        }

        protected virtual void _On()
        {
            this._active = true;
        }

        protected virtual void _Off()
        {
            this._active = false;
        }

        protected abstract Quaternion _doFilter(Quaternion currentValue, Quaternion nextValue);

        protected abstract Vector3 _doFilter(Vector3 currentValue, Vector3 nextValue);

        public virtual Quaternion filter(Quaternion currentValue, Quaternion nextValue)
        {
            Quaternion current = currentValue;
            Quaternion result = nextValue;
            if (this._active && !this.byPass) {
                // Asked before filtering, so a filter keeping history hands on the previous input.
                current = this.filterCurrent(currentValue);
                result = this._doFilter(currentValue, nextValue);
            }
            TransformPositionAngleFilterAbstract after = this.getFilterAfter();
            if (after == null) return result;
            return after.filter(current, result);
        }

        public virtual Vector3 filter(Vector3 currentValue, Vector3 nextValue)
        {
            Vector3 current = currentValue;
            Vector3 result = nextValue;
            if (this._active && !this.byPass) {
                current = this.filterCurrent(currentValue);
                result = this._doFilter(currentValue, nextValue);
            }
            TransformPositionAngleFilterAbstract after = this.getFilterAfter();
            if (after == null) return result;
            return after.filter(current, result);
        }

        /// <summary>
        /// The current value handed to the next filter of the chain.
        /// </summary>
        public virtual Quaternion filterCurrent(Quaternion cur)
        {
            return cur;
        }

        public virtual Vector3 filterCurrent(Vector3 cur)
        {
            return cur;
        }

        protected TransformPositionAngleFilterAbstract getFilterAfter()
        {
            TransformPositionAngleFilterAbstract[] filters = this.GetComponents<TransformPositionAngleFilterAbstract>();
            for (int i = 0; i < filters.Length - 1; i++) {
                if (filters[i] == this) return filters[i + 1];
            }
            return null;
        }

        public string getUniqueName()
        {
            return this.gameObject.name;
        }

        public GameObject getGameObjectReference()
        {
            return this.gameObject;
        }
    }
}
