/*
 * Static holder for the bundle name, version string and version code, which BuildBehaviour assigns
 * in Awake.
 */
using UnityEngine;

public abstract class Build {
	protected Build() {}
	
	public static string BundleName {
		get ; internal set;
	}
	
	public static string Version {
		get;  internal set;
	}
	
	public static int Code {
		get;  internal set;
	}
}
