/*
 * Smooths positions by replacing them with the median of a fixed-size history pool, while
 * rotations pass through. Positions enter the pool through save. _doFilter returns the input
 * unchanged until bypass is off, something has been saved and the pool reports full; after that,
 * each call returns a freshly computed median. The pool is created in Start, so save ignores
 * values until Start has run.
 */
using UnityEngine;
using ARM.transform.filters.abstracts.histories;
using ARM.utils;


namespace ARM.transform.filters {
    public class PositionMedianFilter : HistoryPositionFilterAbstract {

        /// <summary>
        /// Capacity of the history pool. A negative value is set to zero in Start, and the pool is
        /// then not created.
        /// </summary>
        public int maxSizeCache = 40;

        private PoolVector3 _historyPosition;

        private Vector3 _lastMeanValue
        {
            get
            {
                return this.__lastMeanValue;
            }
            set
            {
                this._lastMeanValueHasValue = true;
                this.__lastMeanValue = value;
            }
        }
        public bool isFull;
        private bool _hasItem = false;
        private bool _loaded = false;
        private bool _calcInProgress = false;
        private bool _lastMeanValueHasValue = false;
        private Vector3 __lastMeanValue;
        private bool _saving = false;

        #region Start 
        private void Start()
        {
            // With a negative size, _loaded stays false, so every later save returns at once.
            if (this.maxSizeCache < 0) {
                this.maxSizeCache = 0;
                return;
            }
            this._historyPosition = new PoolVector3((uint)this.maxSizeCache);
            this._loaded = true;
        }
        #endregion

        #region Reset
        public override void reset() // reset
        {
            this._historyPosition.reset();
        }
        #endregion

        #region Update
        void Update()
        {
            // Exposes the pool's full state each frame, for viewing.
            this.isFull = this._historyPosition.isFull();
        }
        #endregion

        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue)
        {
            if(this.byPass) return nextValue;
            if(this._hasItem == false) return nextValue;
            if(this._historyPosition.isFull() == false) return nextValue;

            if (this._calcInProgress == true) return this.lastMeanValue; // peformance

            this._calcInProgress = true; // peformance
            // The median is stored through the property setter, which also marks lastMeanValue as
            // computed.
            this._lastMeanValue = this._historyPosition.getMedian();
            this.backToWork();

            return this.lastMeanValue;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue)
        {
            return nextValue;
        }

        /// <summary>
        /// Before any median exists, this falls back to the first item the pool returns, or to zero
        /// when the pool is empty. Either fallback is then cached as if it were a computed median.
        /// </summary>
        private Vector3 lastMeanValue
        {
            get
            {
                if (this._lastMeanValueHasValue == false)
                {
                    this._lastMeanValue = Vector3.zero;
                    if (this._historyPosition.getItens().Length > 0)
                    {
                        this._lastMeanValue = this._historyPosition.getItens()[0];
                    }
                }
                return this._lastMeanValue;
            }
        }

        private void backToWork() // peformance
        {
            this._calcInProgress = false;
        }

        public override void save(Vector3 position)
        {
            if (this._loaded == false) return;
            if (this._saving == true) return;

            this._saving = true;// peformance
            this._historyPosition.addItem(position);
            this._hasItem = true;
            this.backToSave();
        }

        private void backToSave() // peformance
        {
            this._saving = false;
        }
    }
}
