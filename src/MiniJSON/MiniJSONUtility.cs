/*
 * Reads typed values from MiniJSON dictionaries, returning a default when a key is missing.
 * Numbers arrive as boxed long or double, so the number converters unbox those exact types and
 * fall back to 0 otherwise. Vector3 and Quaternion come from JSON arrays of numbers.
 */
using System.Collections.Generic;

namespace MiniJSON {
		public static class MiniJSONUtility {
		/// <summary>
		/// A key present with a non-string value yields null from ObjectToString, not defaultValue.
		/// </summary>
		public static string GetString(this Dictionary<string, object> json, string key, string defaultValue = "") {
			if (json.ContainsKey(key)) {
				return ObjectToString( json[key] );
			}
			else {
				return defaultValue;
			}
		}
		
		public static int GetInt(Dictionary<string, object> json, string key, int defaultValue = 0) {
			if (json.ContainsKey(key)) {
				return ObjectToInt( json[key] );
			}
			else {
				return defaultValue;
			}
		}
		
		public static float GetFloat(Dictionary<string, object> json, string key, float defaultValue = 0) {
			if (json.ContainsKey(key)) {
				return ObjectToFloat( json[key] );
			}
			else {
				return defaultValue;
			}
		}
		
		public static UnityEngine.Vector3 GetVector3(Dictionary<string, object> json, string key) {
			return GetVector3(json, key, UnityEngine.Vector3.zero);
		}
		
		public static UnityEngine.Vector3 GetVector3(Dictionary<string, object> json, string key, UnityEngine.Vector3 defaultValue) {
			if (json.ContainsKey(key)) {
				// A null or too-short array makes the indexing throw and returns defaultValue; for
				// example, [1, 2] fails at index 2. Non-numeric elements become 0 rather than
				// failing.
				List<object> position = json[key] as List<object>;
				
				UnityEngine.Vector3 result = UnityEngine.Vector3.zero;
				try {
					result.x = ObjectToFloat( position[0] );
					result.y = ObjectToFloat( position[1] );
					result.z = ObjectToFloat( position[2] );
				}
				catch {
					return defaultValue;
				}
				
				return result;
			}
			else {
				return defaultValue;
			}
		}
		
		public static UnityEngine.Quaternion GetQuaternion(Dictionary<string, object> json, string key) {
			return GetQuaternion(json, key, UnityEngine.Quaternion.identity);
		}
		
		public static UnityEngine.Quaternion GetQuaternion(Dictionary<string, object> json, string key, UnityEngine.Quaternion defaultValue) {
			if (json.ContainsKey(key)) {
				List<object> quaternion = json[key] as List<object>;
				
				UnityEngine.Quaternion result = UnityEngine.Quaternion.identity;
				try {
					result.x = ObjectToFloat( quaternion[0] );
					result.y = ObjectToFloat( quaternion[1] );
					result.z = ObjectToFloat( quaternion[2] );
					result.w = ObjectToFloat( quaternion[3] );
				}
				catch {
					return defaultValue;
				}
				
				return result;
			}
			else {
				return defaultValue;
			}
		}
		
		public static List<object> GetList(this Dictionary<string, object> json, string key) {
			return GetList(json, key, new List<object>(0));
		}
		
		public static List<object> GetList(Dictionary<string, object> json, string key, List<object> defaultValue) {
			if (json.ContainsKey(key)) {
				try {
					// A present value of another type gives null rather than defaultValue.
					return json[key] as List<object>;
				}
				catch {
					return defaultValue;
				}
			}
			else {
				return defaultValue;
			}
		}
		
		public static Dictionary<string, object> GetDictionary(Dictionary<string, object> json, string key) {
			// A missing key yields an empty dictionary, so ModelInfo.FromJson can pass the result
			// straight to path.FromJson.
			return GetList(json, key, new Dictionary<string, object>(0));
		}
		
		public static Dictionary<string, object> GetList(Dictionary<string, object> json, string key, Dictionary<string, object> defaultValue) {
			if (json.ContainsKey(key)) {
				try {
					return json[key] as Dictionary<string, object>;
				}
				catch {
					return defaultValue;
				}
			}
			else {
				return defaultValue;
			}
		}
		
		public static string ObjectToString(object obj) {
			try {
				return obj as string;
			}
			catch {
				return string.Empty;
			}
		}
		
		public static float ObjectToFloat(object obj) {
			try {
				// Unboxing needs the exact boxed type. A double goes through the first cast and a
				// long through the second (3L gives 3f). Anything else, including a boxed int,
				// gives 0.
				return (float)((double)obj);
			}
			catch {
				try {
					return (long)obj;
				}
				catch {
					return 0;
				}
			}
		}
		
		public static int ObjectToInt(object obj) {
			try {
				// Only a boxed long converts. In the default unchecked context, values beyond the
				// int range wrap, so 4294967297 becomes 1, and a boxed double gives 0.
				return (int)(long)obj;
			}
			catch {
				return 0;
			}
		}
	}
	
}
