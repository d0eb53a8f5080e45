// Replacement for the TouchKit gesture library: a pan follows the centre of up to
// maximumNumberOfTouches touches; it is recognized each frame the centre moves and completes when
// the touches end.
using System;
using UnityEngine;

public class TKPanRecognizer {
	public int maximumNumberOfTouches = 2;
	public Vector2 deltaTranslation;
	public event Action<TKPanRecognizer> gestureRecognizedEvent;
	public event Action<TKPanRecognizer> gestureCompleteEvent;

	bool tracking;
	bool recognized;
	Vector2 lastCentre;

	internal void Recognize(Touch[] touches) {
		if (touches.Length == 0) {
			if (recognized && gestureCompleteEvent != null) gestureCompleteEvent(this);
			tracking = recognized = false;
			return;
		}
		int count = Math.Min(touches.Length, maximumNumberOfTouches);
		Vector2 centre = Vector2.zero;
		for (int i = 0; i < count; i++) centre += touches[i].position * (1f / count);
		if (tracking) {
			deltaTranslation = new Vector2(centre.x - lastCentre.x, centre.y - lastCentre.y);
			if (deltaTranslation.x != 0 || deltaTranslation.y != 0) {
				recognized = true;
				if (gestureRecognizedEvent != null) gestureRecognizedEvent(this);
			}
		}
		tracking = true;
		lastCentre = centre;
	}
}
