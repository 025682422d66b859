/*
 * Smooths incoming rotations by median. Each rotation is stored in a PoolQuaternion, and once the
 * pool is full the filter returns the pool's median instead of the raw input. configByString can
 * change the pool size at run time, and Reset puts back the size seen in Start. Either way, a new
 * empty pool replaces the old one. Positions pass through unchanged.
 */
using UnityEngine;
using ARM.utils;
using ARM.transform.filters.abstracts;
using ARM.transform.filters.abstracts.histories;
using System.Collections.Generic;

namespace ARM.transform.filters {
    public class AngleMedianFilter :HistoryAngleFilterAbstract, ConfigurableListenerEventInterface {
        private int _intialMaxSizeCache;

        private PoolQuaternion _history;
        public int maxSizeCache = 40;
        public bool _loaded;

        public bool isFull = false;

        private bool _hasItem;

        // Use this for initialization
        void Start() {
            _intialMaxSizeCache = maxSizeCache;
            if (maxSizeCache < 0) {
                this.maxSizeCache = 0;
                return;
            }
            this._history = new PoolQuaternion((uint)this.maxSizeCache);
            this._loaded = true;
        }
        void Update() {
            if( this._history != null) {
                this.isFull = this._history.isFull();
            }
        }
        public override void reset() {
            this._history.reset();
        }

        protected override Quaternion _doFilter(Quaternion currentPosition, Quaternion newValue) {
            if (this.byPass) {
                return newValue;
            }
            this.save(newValue);
            
           
            if (!_hasItem) {
                return newValue;
            }
            if(!_history.isFull()) {
                return newValue;
            }
            return this._history.getMedian();
        }

        protected override Vector3 _doFilter(Vector3 currentValue, Vector3 nextValue) {
            return nextValue;
        }

        public override void save(Quaternion position) {
            if (!this._loaded) return;

            if (_history == null) {
                return;
            }

            // Read before addItem, so this flag lags one sample behind; Update refreshes it every
            // frame.
            this.isFull = this._history.isFull();
            
            this._history.addItem(position);

            this._hasItem = true;
        }


        public void configByString(string metadata) {

            // Only the first parsed integer becomes the new pool size; a result with no integers
            // leaves the pool as it is.
            List<int> integers = PipeToList.ParseReturningInts(metadata);
            if(integers.Count > 0) {
                this.maxSizeCache = integers[0];
                this.changeHistorySize(this.maxSizeCache);
            }
        }

        public void Reset() {
            if (this.maxSizeCache == this._intialMaxSizeCache) return;
            this.maxSizeCache = this._intialMaxSizeCache;
            this.changeHistorySize(this.maxSizeCache);
        }

        /// <summary>
        /// Swaps in a new empty pool, so stored samples are dropped. Because _hasItem stays true,
        /// _doFilter returns raw rotations until the new pool fills again. _loaded is false during
        /// the swap so save skips adding, and byPass ends as it was before the call.
        /// </summary>
        protected void changeHistorySize(int size) {
            this._loaded = false;
            bool oldByPass = this.byPass;
            this.byPass = false;

            this._history = new PoolQuaternion((uint)size);
            
            this._loaded = true;
            this.byPass = oldByPass;
        }
    }
}
