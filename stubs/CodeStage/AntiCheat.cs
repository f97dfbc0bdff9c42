// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredInt holds an int (kept masked in memory, as the library
// does) with the int conversions; the cheating detector starts and never detects.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		const int Key = 0x5A3C96E1;
		readonly int hidden;

		ObscuredInt(int value) { hidden = value ^ Key; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.hidden ^ Key; }

		public bool Equals(ObscuredInt other) { return hidden == other.hidden; }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return ((int)this).GetHashCode(); }
		public override string ToString() { return ((int)this).ToString(); }
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		/// <summary>Starts watching; nothing here ever tampers with the values, so the callback is never called.</summary>
		public static void StartDetection(Action callback) { }
	}
}
