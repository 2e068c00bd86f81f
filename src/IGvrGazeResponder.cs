/*
 * Three callbacks an object implements to react to gaze entering, leaving and triggering on it.
 */
using UnityEngine;

public interface IGvrGazeResponder {
	void OnGazeEnter();
	void OnGazeExit();
	void OnGazeTrigger();
}
