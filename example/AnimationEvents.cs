using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Stands in for the events of an object's animation clip: each time the object is switched on, the named
// methods are called (SendMessage) at their times, as the clip's events would be.
public class AnimationEvents : MonoBehaviour
{
	[SerializeField]
	private List<float> _times = new List<float>();
	[SerializeField]
	private List<string> _methods = new List<string>();

	public AnimationEvents Add(float time, string method)
	{
		_times.Add(time);
		_methods.Add(method);
		return this;
	}

	void OnEnable()
	{
		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		float passed = 0;
		for (int i = 0; i < _times.Count; i++)
		{
			yield return new WaitForSeconds(_times[i] - passed);
			passed = _times[i];
			SendMessage(_methods[i]);
		}
	}
}
