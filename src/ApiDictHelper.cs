/*
 * Builds full API URLs from ApiDictionary entries keyed by a response type's full name. The three
 * account methods use fixed types, and GetPath<T> does the same for any IDLiteBase type. Each
 * returns null when no entry matches, and all go through GetUrlFromApiInfo.
 */
using Peldaria;

public static class ApiDictHelper {

	public static string GetCreateAccountPath(){
		ApiDictionary.ApiInfo apiInfo;
		if (ApiDictionary.Get ().TryGetValue (typeof(AccountCreateResponse).ToString (), out apiInfo)) {
			return GetUrlFromApiInfo (apiInfo);
		}
		return null;
	}

	public static string GetAccountLoginPath(){
		ApiDictionary.ApiInfo apiInfo;
		if (ApiDictionary.Get ().TryGetValue (typeof(AccountLoginResponse).ToString (), out apiInfo)) {
			return GetUrlFromApiInfo (apiInfo);
		}
		return null;
	}

	public static string GetAccountTransferPath(){
		ApiDictionary.ApiInfo apiInfo;
		if (ApiDictionary.Get ().TryGetValue (typeof(AccountTransferResponse).ToString (), out apiInfo)) {
			return GetUrlFromApiInfo (apiInfo);
		}
		return null;
	}

	public static string GetPath<T>() where T : IDLiteBase{
		ApiDictionary.ApiInfo apiInfo;
		if (ApiDictionary.Get ().TryGetValue (typeof(T).ToString (), out apiInfo)) {
			return GetUrlFromApiInfo (apiInfo);
		}
		return null;
	}
	
	public static string GetUrlFromApiInfo(ApiDictionary.ApiInfo apiInfo)
	{
		return GetUrlFromSchemeAndPath (apiInfo.Scheme, apiInfo.Path);
	}

	public static string GetUrlFromSchemeAndPath(string scheme, string path)
	{
		return scheme + "://" + APIConfig.ServerHost + "/" + ApiDictionary.Version + path;
	}

}
