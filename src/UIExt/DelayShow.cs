/*
 * Keeps a target object hidden until delay seconds of frame time have passed, then shows it,
 * reporting each change through onShow. OnEnable restarts the wait, and Begin adds or reuses the
 * component on an object and restarts it with a new delay.
 */
using UnityEngine;

namespace UIExt{
	public class DelayShow : MonoBehaviour {

		public float delay = 1.0f;

		public CallFuncBool onShow;
		public GameObject _gameObject;
		private float _elapsed=0;
		private bool _show = false;
		private bool _start = false;

		private float _lastShowTime;
		// Use this for initialization
		void Start () {
			if(_gameObject==null)
			{
				_gameObject = gameObject;
			}
			_start = true;
			Show(false);
		}

		void OnEnable()
		{
			if(_start)
			{
				// Re-enabled within half a second of being disabled while shown, for example
				// disabled at 10.0 and enabled at 10.3, the object is shown at once without
				// waiting again.
				if(_lastShowTime>0f && Time.realtimeSinceStartup-_lastShowTime < 0.5f)
				{
					Show(true);
					return;
				}
				else
				{
					Show(false);
				}
			}
			_elapsed = 0f;
		}
		
		void OnDisable()
		{
			if(_show)
			{
				_lastShowTime = Time.realtimeSinceStartup;
			}
		}
		
		void Show (bool show) {
			_show = show;
			if(_gameObject==null)
			{
				return;
			}
			// The host itself stays active so Update keeps counting; its children are hidden
			// instead.
			if(_gameObject==gameObject)
			{
				NGUITools.SetActiveChildren(_gameObject, show);
			}
			else
			{
				_gameObject.SetActive(show);
			}
			if(onShow!=null)
			{
				onShow.Invoke(show);
			}
		}

		void Update()
		{
			if(!_show)
			{
				_elapsed += Time.deltaTime;
				if(_elapsed>=delay)
				{
					Show(true);
				}
			}
		}

		public static void Begin(GameObject go, float delay=3.0f)
		{
			var ls = go.GetComponent<DelayShow>();
			if(ls==null)
			{
				ls = go.AddComponent<DelayShow>();
			}
			// Begin always targets go itself, so Show toggles go's children rather than go.
			ls._gameObject = go;
			ls.delay = delay;
			ls.enabled = true;
			ls._elapsed = 0f;
			if(ls._show)
			{
				ls.Show(false);
			}
		}
	}
}
