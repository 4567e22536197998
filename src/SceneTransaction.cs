using System.Collections.Generic;

/// <summary>
/// Values handed from one scene to the next; a plain object, so it outlives scene loads.
/// </summary>
public class SceneTransaction
{
	static SceneTransaction instance;

	readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public static SceneTransaction Instance
	{
		get {
			if (instance == null) {
				instance = new SceneTransaction();
			}
			return instance;
		}
	}

	public void Put(string tag, object value)
	{
		values[tag] = value;
	}

	/// <summary>
	/// Gives the value stored under the tag once and forgets it; the default if none is stored.
	/// </summary>
	public T Pop<T>(string tag, T defaultValue)
	{
		object value;
		if (values.TryGetValue(tag, out value)) {
			values.Remove(tag);
			if (value is T) {
				return (T)value;
			}
		}
		return defaultValue;
	}
}
