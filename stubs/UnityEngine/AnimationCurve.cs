// Stand-in for UnityEngine's AnimationCurve and Keyframe: only what the project calls (linear between keys).
using System;

namespace UnityEngine {
	public struct Keyframe {
		public float time, value;

		public Keyframe(float time, float value) {
			this.time = time; this.value = value;
		}
	}

	public class AnimationCurve {
		Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		// Straight lines between the keys; the first or last value outside them.
		public float Evaluate(float time) {
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++) {
				if (time <= keys[i].time) {
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
