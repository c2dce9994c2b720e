/*
 * Serializable container holding a result count and an array of lookup results.
 */
using System;

[Serializable]
public class AppLookupData {
	public int resultCount;
	public AppLookupResult[] results;
}
