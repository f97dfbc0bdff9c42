/// <summary>
/// The app's version, reported as clientVersion.
/// </summary>
public static class BundleVersionBindings
{
	public static string BundleVersion = "1.0";
}
