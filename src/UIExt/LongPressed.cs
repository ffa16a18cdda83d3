/*
 * Turns a press held for pressAndHoldDelay seconds without dragging into a long press: onLongPress
 * gets true when it starts and false on release, and longPressHandler repeats every
 * handleDeltaTime while the pointer stays over the object. While the long press is active the
 * listener's onClick is removed, so the release does not also count as a click, and the next
 * Update after release puts it back.
 */
using UnityEngine;

namespace UIExt{
	public class LongPressed : MonoBehaviour {


		public float pressAndHoldDelay = 0.2f;
		public float handleDeltaTime = 0.016f;
		public UIEventListener.BoolDelegate onLongPress;
		public CallFuncVoid longPressHandler;

		
		private bool _pressed;
		private float _longPressedTime;
		private bool _toggleLongPressed;
		private float _handlerTime;

		private UIEventListener _listener;
		private UIEventListener.VoidDelegate _cacheOnClick;
		private bool _resetOnClick;

		private bool _move;

		private bool ingoreMove = true;
		public void SetIngoreMove(bool val)
		{
			ingoreMove = val;
		}

		void Start () {
			_listener = UIEventListener.Get(gameObject);
		}
		
		// Update is called once per frame
		void Update () {
			if(_pressed && !_toggleLongPressed && _longPressedTime<RealTime.time && !_move)
			{
				_toggleLongPressed = true;
				if(_listener!=null)
				{
					_cacheOnClick = _listener.onClick;
					_listener.onClick = null;
				}
				if(onLongPress!=null)
				{
					onLongPress(this.gameObject, true);
				}
			}
			if(_toggleLongPressed && longPressHandler!=null && UICamera.hoveredObject == this.gameObject)
			{
				_handlerTime += Time.deltaTime;
				if(_handlerTime>=handleDeltaTime){
					// Subtracting keeps the leftover time, and at most one call happens per frame.
					_handlerTime -= handleDeltaTime;
					longPressHandler();
				}
			}
			if(_resetOnClick)
			{
				_resetOnClick = false;
				_listener.onClick = _cacheOnClick;
				_cacheOnClick = null;
			}
		}

		void OnDrag(Vector2 delta)
		{
			// Any drag after the press stops the long press from starting until the next press.
			_move = true;
		}

		protected void OnPress (bool isPressed)
		{
			if(isPressed)
			{
				_longPressedTime = RealTime.time+pressAndHoldDelay;
				_pressed = true;
				_move = false;
				_toggleLongPressed = false;	
			}
			else
			{
				_pressed = false;
				if(_cacheOnClick!=null)
				{
					_resetOnClick = true;
				}
				if(_toggleLongPressed)
				{
					_toggleLongPressed = false;
					if(onLongPress!=null)
					{
						// With ingoreMove true, the default, release is reported wherever the
						// pointer is; otherwise only when it is still over this object.
						if(ingoreMove || UICamera.hoveredObject == this.gameObject){
							onLongPress(this.gameObject, false);
						}
					}
				}
			}
		}
	}
}
