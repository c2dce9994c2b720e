/*
 * Serializable record of two strings, version and trackViewUrl, for one lookup result.
 */
using System;

[Serializable]
public class AppLookupResult {
	public String version;
	public String trackViewUrl;
}
