using System;
using System.IO;

/// <summary>
/// Where the game server is and the fixed values of its protocol. The host comes from the
/// GAME_SERVER_HOST setting (default 127.0.0.1:8642), so runs and tests point at a server on this machine.
/// </summary>
public static class APIConfig
{
	public const string DefaultServerHost = "127.0.0.1:8642";

	/// <summary>host:port of the game server, read from the GAME_SERVER_HOST environment variable.</summary>
	public static string ServerHost
	{
		get {
			string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
			return string.IsNullOrEmpty(host) ? DefaultServerHost : host;
		}
	}

	/// <summary>Public key (PEM, SubjectPublicKeyInfo) that wraps the random string sent as X-MASK-DATA.</summary>
	public static readonly string rsaPublicKey =
		"-----BEGIN PUBLIC KEY-----\n" +
		"MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAvMQIikekOthqsqTNSIPf\n" +
		"HAaUzhVYZUraqZDWbqs690NCne7xs/nZZsxzQfgC4j3M6f7hABa3ciW0jF+4nCy8\n" +
		"wx6+bAItkK/ghuZ+S8FB0ILegVUy6+4mhy6AEv1+5dNb4rdkquzBwpROByFiaoRK\n" +
		"jGMK8wc6BBbqd/x3oED+7kI39IB1GNDP5VM5zmiiKKieu5AffMlzKDkvEK8nsk7Q\n" +
		"8FNsmpeEe6FX7oVX2MqAeK3nuKbivDHOF61+6yxvWFxU0cm5f4Z7wBBwFkkUPC5v\n" +
		"B6+O6PKwEhA2s7zlcOhRQP4dYlR1aAbOn2XftnKUONYTP6W3xhW+kmJlwdA5fo4Q\n" +
		"8QIDAQAB\n" +
		"-----END PUBLIC KEY-----\n";

	/// <summary>Database of canned requests used by the debug screens (StubRequestDbConnection).</summary>
	public static string StubRequestDbPath
	{
		get { return Path.Combine(Jackpot.Platform.GetPersistentDirectoryPath(string.Empty), "stub_request.db"); }
	}

	/// <summary>ApplicationCache key under which the last X-SV-SYMBOL value is kept.</summary>
	public const string SvSymbolCacheKey = "APIConfig.SvSymbol";

	/// <summary>Response header carrying the server's symbol.</summary>
	public const string XSvSymbol = "X-SV-SYMBOL";
}
