// Stand-in for the Unity engine (UnityEngine): the build pipeline's marker attributes for the Flash export (NotRenamed, NotConverted); they only mark code.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotRenamedAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotConvertedAttribute : Attribute { }
}
