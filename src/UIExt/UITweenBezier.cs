/*
 * Moves the tween target from _postionStart to _postionEnd along a straight line, a quadratic
 * curve or a cubic Bézier curve, chosen by how many control points are set. UITweenBase.Update
 * passes the eased progress t to Step, which evaluates PointOnBezier and writes the point to the
 * world or local position. Length integrates the curve's speed with Simpson's rule. CalSpeed
 * builds that speed from the three per-axis derivatives CalSpeedX, CalSpeedY and CalSpeedZ, which
 * choose the curve form the same way PointOnBezier does.
 */
using UnityEngine;


namespace UIExt
{
    /**
	 * UITweenBezier 曲线运动。
     * http://zh.wikipedia.org/wiki/%E8%B2%9D%E8%8C%B2%E6%9B%B2%E7%B7%9A
	 */
    public class UITweenBezier : UITweenBase
    {
        /// <summary>
        /// When true, the points are world positions; otherwise they are positions relative to the
        /// target's parent.
        /// </summary>
        public bool _useWorldSpace = false;
        public Vector3 _postionStart;
        public Vector3 _postionEnd;
        /// <summary>
        /// No entries give a line, one entry gives a quadratic curve, and two or more give a cubic
        /// curve that uses only the first two.
        /// </summary>
        public Vector3[] _controlPoints;

        public override void Start()
        {
            base.Start();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this._isRunning)
            {
            }
        }

        public override void Step(float t)
        {
            // An easing curve can give t outside 0..1. The point then lies on the polynomial's
            // extension beyond the end points.
            Vector3 destination = PointOnBezier(t);

            if (this._useWorldSpace)
            {
                this._tweenTarget.transform.position = destination;
            }
            else
            {
                this._tweenTarget.transform.localPosition = destination;
            }
        }

        protected Vector3 PointOnBezier(float t)
        {
            // Linear case: t = 0.25 between (0,0,0) and (100,0,0) gives (25,0,0).
            if (_controlPoints == null || _controlPoints.Length == 0)
            {
                return _postionStart + (_postionEnd - _postionStart) * t;
            }
            Vector3 res = new Vector3();
            int count = _controlPoints.Length;
            if (count == 1)
            {
                // The quadratic weights are (1−t)², 2t(1−t) and t². At t = 0.5 they are 0.25, 0.5
                // and 0.25, so the point lies halfway between the midpoint of the two ends and the
                // control point.
                float tmp = (1 - t);
                float a = tmp * tmp;
                float b = t * t;
                float c = 2 * t * tmp;
                res.x = a * _postionStart.x + c * _controlPoints[0].x + b * _postionEnd.x;
                res.y = a * _postionStart.y + c * _controlPoints[0].y + b * _postionEnd.y;
                res.z = a * _postionStart.z + c * _controlPoints[0].z + b * _postionEnd.z;
                return res;
            }
            else
            {
                // The cubic weights are (1−t)³, 3t(1−t)², 3t²(1−t) and t³, stored in a, e, f and
                // d. At t = 0.5 they are 0.125, 0.375, 0.375 and 0.125. They always sum to 1.
                float tmp = 1 - t;
                float a = tmp * tmp * tmp;
                float b = tmp * tmp;
                float c = t * t;
                float d = t * t * t;
                float e = b * t * 3;
                float f = c * tmp * 3;
                res.x = a * _postionStart.x + e * _controlPoints[0].x + f * _controlPoints[1].x + d * _postionEnd.x;
                res.y = a * _postionStart.y + e * _controlPoints[0].y + f * _controlPoints[1].y + d * _postionEnd.y;
                res.z = a * _postionStart.z + e * _controlPoints[0].z + f * _controlPoints[1].z + d * _postionEnd.z;
                return res;
            }
        }

        /// <summary>
        /// 计算贝塞尔曲线长度
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        protected float Length(float t)
        {
            // Composite Simpson's rule over [0, t], using about 100 subintervals per unit of t.
            // For example, t = 0.5 gives n = 50 and dx = 0.01. For t below 0.005, n rounds to 0
            // and the length is 0.
            int n = (int)(100 * t + 0.5f);
            if (n == 0)
            {
                return 0f;
            } 
            float dx = t / n;
            float len = 0f;
            float len2 = 0f;
            float a = 0f;
            // len sums the speeds at interval midpoints, and len2 sums them at the interior
            // boundaries dx … (n−1)dx. The two ends are added after the loop.
            for (int i = 0; i < n; i++)
            {
                len = len + CalSpeed(a + dx * 0.5f);
                if (i > 0)
                {
                    len2 = len2 + CalSpeed(a);
                }
                a = a + dx;
            }
            float res = CalSpeed(0) + CalSpeed(t);
            res = res + 4 * len + 2 * len2;
            // The weights 1, 4 and 2 over a step of dx/6 apply Simpson's rule to each interval
            // using its midpoint.
            res = res * dx / 6;
            return res;
        }

        /// <summary>
        /// 计算贝塞尔曲线x轴、y轴、z轴长度
        /// </summary>
        /// <param name="u">贝塞尔曲线中进度常数</param>
        /// <returns></returns>
        protected float CalSpeed(float u)
        {
            // Speed is the length of the derivative vector. For a straight line it is the constant
            // distance between the ends, for example 100 for (0,0,0) to (100,0,0).
            float x = CalSpeedX(u);
            float y = CalSpeedY(u);
            float z = CalSpeedZ(u);
            return Mathf.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// 计算贝塞尔曲线x轴长度
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        protected float CalSpeedX(float u)
        {
            // Without control points the speed is the constant end minus start.
            if (_controlPoints == null || _controlPoints.Length == 0)
            {
                return _postionEnd.x - _postionStart.x;
            }
            int count = _controlPoints.Length;
            if (count == 1)
            {
                // Quadratic derivative: 2(P1 - P0) + 2u(P0 - 2P1 + P2).
                float m = 2 * (_controlPoints[0].x - _postionStart.x);
                m = m + u * 2 * (_postionStart.x + _postionEnd.x - 2 * _controlPoints[0].x);
                return m;
            }
            else
            {
                // Cubic derivative: 3(P1−P0) + 6u(P0 − 2P1 + P2) + 3u²(P3 − P0 + 3(P1 − P2)). Here
                // P0 is the start, P1 and P2 are the two control points, and P3 is the end.
                float result = 3 * (_controlPoints[0].x - _postionStart.x);
                float a = u;
                result = result + a * 6 * (_postionStart.x + _controlPoints[1].x - 2 * _controlPoints[0].x);
                a = a * u;
                result = result + a * 3 * (_postionEnd.x - _postionStart.x + 3 * (_controlPoints[0].x - _controlPoints[1].x));
                return result;
            }
        }

        /// <summary>
        /// 计算贝塞尔曲线y轴长度
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        protected float CalSpeedY(float u)
        {
            // Same three cases as CalSpeedX, applied to the y components.
            if (_controlPoints == null || _controlPoints.Length == 0)
            {
                return _postionEnd.y - _postionStart.y;
            }
            int count = _controlPoints.Length;
            if (count == 1)
            {
                float m = 2 * (_controlPoints[0].y - _postionStart.y);
                m = m + u * 2 * (_postionStart.y + _postionEnd.y - 2 * _controlPoints[0].y);
                return m;
            }
            else
            {
                float result = 3 * (_controlPoints[0].y - _postionStart.y);
                float a = u;
                result = result + a * 6 * (_postionStart.y + _controlPoints[1].y - 2 * _controlPoints[0].y);
                a = a * u;
                result = result + a * 3 * (_postionEnd.y - _postionStart.y + 3 * (_controlPoints[0].y - _controlPoints[1].y));
                return result;
            }
        }

        /// <summary>
        /// 计算贝塞尔曲线z轴长度
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        protected float CalSpeedZ(float u)
        {
            // Same three cases as CalSpeedX, applied to the z components.
            if (_controlPoints == null || _controlPoints.Length == 0)
            {
                return _postionEnd.z - _postionStart.z;
            }
            int count = _controlPoints.Length;
            if (count == 1)
            {
                float m = 2 * (_controlPoints[0].z - _postionStart.z);
                m = m + u * 2 * (_postionStart.z + _postionEnd.z - 2 * _controlPoints[0].z);
                return m;
            }
            else
            {
                float result = 3 * (_controlPoints[0].z - _postionStart.z);
                float a = u;
                result = result + a * 6 * (_postionStart.z + _controlPoints[1].z - 2 * _controlPoints[0].z);
                a = a * u;
                result = result + a * 3 * (_postionEnd.z - _postionStart.z + 3 * (_controlPoints[0].z - _controlPoints[1].z));
                return result;
            }
        }
    }
}
