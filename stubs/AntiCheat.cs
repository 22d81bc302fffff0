// Stand-in for the anti-cheat package (CodeStage.AntiCheat.ObscuredTypes): a plain stand-in whose
// types hold their value as it is and whose prefs are the plain PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredInt {
		private int value;

		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public static ObscuredInt operator ++(ObscuredInt o) { return o.value + 1; }
	}

	public struct ObscuredFloat {
		private float value;

		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { value = v }; }
		public static implicit operator float(ObscuredFloat o) { return o.value; }
	}

	public static class ObscuredPrefs {
		public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	}
}
