/*
 * Smooths incoming rotations by averaging them with recent samples. Each _doFilter call first
 * stores the new rotation in a fixed-size PoolQuaternion created in Start. It then returns the raw
 * value until that pool reports full, and what the pool's getMean gives after that. Position
 * values pass through untouched.
 */
using UnityEngine;
using ARM.utils;
using ARM.transform.filters.abstracts;
using ARM.transform.filters.abstracts.histories;

namespace ARM.transform.filters {
    public class AngleMeanFilter :HistoryAngleFilterAbstract{
        

        private PoolQuaternion _history;
        public bool isFull = false;

        public int maxSizeCache = 40;

        private bool _hasItem;
        private bool _loaded;
        protected int _currentIndex = 0;

        // Use this for initialization
        void Start() {
            // A negative size leaves _loaded false. As a result, save stores nothing, _hasItem
            // never turns true, and _doFilter keeps returning the raw rotation without touching
            // the pool.
            if (maxSizeCache < 0) {
                this.maxSizeCache = 0;
                return;
            }
            this._history = new PoolQuaternion((uint)this.maxSizeCache);
            this._loaded = true;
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
            if (!_history.isFull()) {
                return newValue;
            }
           
            return this._history.getMean();
        }

        protected override Vector3 _doFilter(Vector3 currentValue, Vector3 nextValue) {
            return nextValue;
        }

        public override void save(Quaternion position) {
            if (!this._loaded) return;
                       

            this._history.addItem(position);

            // isFull is read after adding, so it already counts the sample just stored.
            this.isFull = this._history.isFull();
            this._hasItem = true;
        }
    }
}
