/*
 * Moves this GameObject around _circleTarget on a circle of the given radius in the x-y plane.
 * Each Step turns the change in eased progress into seconds, advances the angle by speed degrees
 * per second and rewrites the position. _saveT holds the previous progress and is cleared whenever
 * the tween begins or is re-enabled.
 */
using UnityEngine;


namespace UIExt
{
    /**
     * UITweenCircle 做圆周运动
     */
    public class UITweenCircle : UITweenBase
    {
        public bool useWorldSpace = false;
        public GameObject _circleTarget;
        public float radius = 1f;
        public float speed = 1f;
        /// <summary>
        /// _angle is never reset, so each replay continues from where the circle left off.
        /// </summary>
        private float _angle = 0f;
        private float _saveT = 0f;

        public override void Start()
        {
            base.Start();
            UpdatePosition();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
                UpdatePosition();
                this._saveT = 0;
            }
        }

        public override void Begin()
        {
            base.Begin();
            this._saveT = 0;
        }

        public override void Step(float t)
        {
            // Example: with _duration 2, t going from 0.25 to 0.5 is 0.5 s, and with speed 90 the
            // angle grows by 45°.
            var delta = ((t - this._saveT)*this._duration);
            this._saveT = t;
            this._angle += this.speed*delta;
            UpdatePosition();
        }


        private void UpdatePosition()
        {
            var angle = this._angle*Mathf.Deg2Rad;
            var res = new Vector3(0f, 0f, 0f);
            if (this.useWorldSpace)
            {
                // The result's z stays 0. The object moved is this transform, not _tweenTarget.
                res.x = this._circleTarget.transform.position.x + Mathf.Cos(angle)*this.radius;
                res.y = this._circleTarget.transform.position.y + Mathf.Sin(angle)*this.radius;
                this.transform.position = res;
            }
            else
            {
                res.x = this._circleTarget.transform.localPosition.x + Mathf.Cos(angle)*this.radius;
                res.y = this._circleTarget.transform.localPosition.y + Mathf.Sin(angle)*this.radius;
                this.transform.localPosition = res;
            }
        }
    }
}
