using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the last successful response of each API (one per response type), built from the decoded
/// response dictionary, so a scene can read what its SceneLoadEvent request fetched.
/// </summary>
public static class ApiResponseHelper
{
	private static readonly Dictionary<Type, IDLiteBase> responses = new Dictionary<Type, IDLiteBase>();

	/// <summary>Builds T from the response data through its IDictionary constructor and keeps it.</summary>
	public static void CacheResponseInstance<T>(Dictionary<string, object> data) where T : IDLiteBase
	{
		if (data == null) {
			responses.Remove(typeof(T));
			return;
		}
		var ctor = typeof(T).GetConstructor(new Type[] { typeof(IDictionary) });
		if (ctor == null) {
			return;
		}
		responses[typeof(T)] = (T)ctor.Invoke(new object[] { data });
	}

	/// <summary>The kept response of type T, or null; with remove set the entry is dropped after reading.</summary>
	public static T GetResponseInstance<T>(bool remove = false) where T : IDLiteBase
	{
		IDLiteBase response;
		if (!responses.TryGetValue(typeof(T), out response)) {
			return null;
		}
		if (remove) {
			responses.Remove(typeof(T));
		}
		return (T)response;
	}
}
