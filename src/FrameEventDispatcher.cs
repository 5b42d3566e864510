using System;
using System.Collections;
using UnityEngine;

namespace IxneLix
{
	/// <summary>
	/// Runs callbacks after a delay on a behaviour that lives for the whole game.
	/// </summary>
	public class FrameEventDispatcher : MonoBehaviour
	{
		static FrameEventDispatcher s_inst;

		public static FrameEventDispatcher inst
		{
			get
			{
				if (s_inst == null)
				{
					GameObject go = new GameObject("FrameEventDispatcher");
					DontDestroyOnLoad(go);
					s_inst = go.AddComponent<FrameEventDispatcher>();
				}
				return s_inst;
			}
		}

		public void WaitAndCallBack(float seconds, Action callback)
		{
			StartCoroutine(waitAndCall(seconds, callback));
		}

		IEnumerator waitAndCall(float seconds, Action callback)
		{
			yield return new WaitForSeconds(seconds);
			callback();
		}
	}
}
