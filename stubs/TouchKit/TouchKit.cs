// Replacement for the TouchKit gesture library, written from TouchController's calls: a TouchKit
// MonoBehaviour, made on first use and kept across scenes, hands Input.touches to its
// recognizers every frame.
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour {
	static TouchKit instance;
	readonly List<TKPanRecognizer> recognizers = new List<TKPanRecognizer>();

	static TouchKit Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("TouchKit");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TouchKit>();
			}
			return instance;
		}
	}

	public static void addGestureRecognizer(TKPanRecognizer recognizer) {
		Instance.recognizers.Add(recognizer);
	}

	public static void removeAllGestureRecognizers() {
		if (instance != null) instance.recognizers.Clear();
	}

	void Update() {
		foreach (TKPanRecognizer recognizer in recognizers.ToArray()) recognizer.Recognize(Input.touches);
	}
}
