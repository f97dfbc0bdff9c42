using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host as a new user would: a fresh data folder, the server stand-in, the boot scene.</summary>
public static class Harness
{
	// The static state a new process starts with, for the game's and the plug-ins' own types (the
	// engine keeps its own, which EngineHost.Reset clears).
	static readonly List<KeyValuePair<FieldInfo, object>> initial = Snapshot(typeof(GamePlay).Assembly, typeof(FB).Assembly);

	public static GameHost Start(string dataDir = null)
	{
		foreach (var kv in initial) kv.Key.SetValue(null, Copy(kv.Value));
		return new GameHost(dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
	}

	static List<KeyValuePair<FieldInfo, object>> Snapshot(params Assembly[] assemblies)
	{
		var list = new List<KeyValuePair<FieldInfo, object>>();
		foreach (var assembly in assemblies)
			foreach (var type in assembly.GetTypes())
			{
				if (type.ContainsGenericParameters || type.Namespace != null && type.Namespace.StartsWith("UnityEngine")) continue;
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						list.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
			}
		return list;
	}

	static object Copy(object value)
	{
		if (value is Array) return ((Array)value).Clone();
		if (value is IDictionary || value is IList) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}
}
