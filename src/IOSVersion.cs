/// <summary>
/// Stub version lookup: both bundle version getters always return null.
/// </summary>
public static class IOSVersion {
	public static string GetBundleVersion() {
		return null;
	}

	public static string GetBundleShortVersionString() {
		return null;
	}
}
