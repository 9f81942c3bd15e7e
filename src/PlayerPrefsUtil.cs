using Peldaria;
using UnityEngine;

using PlatformType=Peldaria.PlatformType;

/// <summary>
/// Prefixes every key before it reaches PlayerPrefs: "_Raw:" for string keys, "_Enum:" plus the
/// member name for PrefKey. "Volume" becomes "_Raw:Volume" and PrefKey.Volume becomes
/// "_Enum:Volume", so the two never collide. Renaming a PrefKey member changes its stored key, and
/// values saved under the old name are no longer found.
/// </summary>
public class PlayerPrefsUtil {
	private static string rawStringKeyPrefix = "_Raw:";

	private static string enumKeyPrefix = "_Enum:";

	private static string Mangle(string key) {
		return rawStringKeyPrefix + key;
	}

	private static string Mangle(PrefKey key) {
		return enumKeyPrefix + key;
	}

	/// <summary>
	/// Exposes the mangled key so the stored name can be checked.
	/// </summary>
	public static string TestMangling(string key) {
		return Mangle(key);
	}

	public static string TestMangling(PrefKey key) {
		return Mangle(key);
	}

	/// <summary>
	/// PlayerPrefから全ての項目を削除します。いかなる状況でも使用しないでください。
	/// </summary>
	public static void DeleteAll() {
		// Clears every PlayerPrefs entry, including ones not written through this class, because
		// no prefix filter applies here.
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// 指定されたキーの項目をプレファレンスから削除します。
	/// </summary>
	/// <param name="key"></param>
	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(Mangle(key));
	}

	public static void DeleteKey(PrefKey key) {
		PlayerPrefs.DeleteKey(Mangle(key));
	}

	/// <summary>
	/// 指定したキーが存在しない場合に 0 を返します。
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static float GetFloat(string key) {
		return PlayerPrefs.GetFloat(Mangle(key));
	}

	public static float GetFloat(PrefKey key) {
		return PlayerPrefs.GetFloat(Mangle(key));
	}

	/// <summary>
	/// 指定したキーが存在しない場合に defaultValue を返します。
	/// </summary>
	/// <param name="key"></param>
	/// <param name="defaultValue"></param>
	/// <returns></returns>
	public static float GetFloat(string key, float defaultValue) {
		return PlayerPrefs.GetFloat(Mangle(key), defaultValue);
	}

	public static float GetFloat(PrefKey key, float defaultValue) {
		return PlayerPrefs.GetFloat(Mangle(key), defaultValue);
	}

	/// <summary>
	/// 存在しないキーを指定した場合は 0 を返します。
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(Mangle(key));
	}

	public static int GetInt(PrefKey key) {
		return PlayerPrefs.GetInt(Mangle(key));
	}

	/// <summary>
	/// 指定したキーが存在しない場合に defaultValue を返します。
	/// </summary>
	/// <param name="key"></param>
	/// <param name="defaultValue"></param>
	/// <returns></returns>
	public static int GetInt(string key, int defaultValue) {
		return PlayerPrefs.GetInt(Mangle(key), defaultValue);
	}

	public static int GetInt(PrefKey key, int defaultValue) {
		return PlayerPrefs.GetInt(Mangle(key), defaultValue);
	}

	/// <summary>
	/// 指定したキーが存在しない場合に空文字を返します。
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static string GetString(string key) {
		return PlayerPrefs.GetString(Mangle(key));
	}

	public static string GetString(PrefKey key) {
		return PlayerPrefs.GetString(Mangle(key));
	}

	/// <summary>
	/// 指定したキーが存在しない場合に defaultValue を返します。
	/// </summary>
	/// <param name="key"></param>
	/// <param name="defaultValue"></param>
	/// <returns></returns>
	public static string GetString(string key, string defaultValue) {
		return PlayerPrefs.GetString(Mangle(key), defaultValue);
	}

	public static string GetString(PrefKey key, string defaultValue) {
		return PlayerPrefs.GetString(Mangle(key), defaultValue);
	}

	/// <summary>
	/// 指定したキーが PlayerPrefs にあるかどうかを示します。
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static bool HasKey(string key) {
		return PlayerPrefs.HasKey(Mangle(key));
	}

	public static bool HasKey(PrefKey key) {
		return PlayerPrefs.HasKey(Mangle(key));
	}

	/// <summary>
	/// PlayerPrefs をディスク (レジストリやファイルといったOSプラットフォーム依存の実装) に書き込みます。
	/// </summary>
	public static void Save() {
		// Set calls are not guaranteed to reach disk until Save is called or the application exits
		// normally.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// key の値を value に設定します。
	/// </summary>
	/// <param name="key"></param>
	/// <param name="value"></param>
	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetFloat(Mangle(key), value);
	}

	public static void SetFloat(PrefKey key, float value) {
		PlayerPrefs.SetFloat(Mangle(key), value);
	}

	/// <summary>
	/// key の値を value に設定します。
	/// </summary>
	/// <param name="key"></param>
	/// <param name="value"></param>
	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(Mangle(key), value);
	}

	public static void SetInt(PrefKey key, int value) {
		PlayerPrefs.SetInt(Mangle(key), value);
	}

	/// <summary>
	/// key の値を value に置き換えます。
	/// </summary>
	/// <param name="key"></param>
	/// <param name="value"></param>
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(Mangle(key), value);
	}

	public static void SetString(PrefKey key, string value) {
		PlayerPrefs.SetString(Mangle(key), value);
	}
}
