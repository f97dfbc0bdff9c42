// Stand-in for the code obfuscator's marker attributes (NotRenamed, NotConverted): they only mark code.
using System;

[AttributeUsage(AttributeTargets.All)]
public sealed class NotRenamedAttribute : Attribute { }

[AttributeUsage(AttributeTargets.All)]
public sealed class NotConvertedAttribute : Attribute { }
