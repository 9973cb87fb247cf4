using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Average frames per second over the last second of unscaled time.
/// </summary>
public class FPSChecker : MonoBehaviour
{
	readonly Queue<float> _frames = new Queue<float>();
	float _time;

	/// <summary>
	/// 0 before the first frame.
	/// </summary>
	public float AvgFPS
	{
		get { return _time > 0f ? _frames.Count / _time : 0f; }
	}

	void Update()
	{
		_frames.Enqueue(Time.unscaledDeltaTime);
		_time += Time.unscaledDeltaTime;
		while (_time - _frames.Peek() >= 1f)
		{
			_time -= _frames.Dequeue();
		}
	}
}
