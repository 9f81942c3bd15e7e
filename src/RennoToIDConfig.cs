using UnityEngine;

public class RennoToIDConfig
{
	//
	// ----- RennoToIDセットアップ ---------------
	// 
	//1：テストURLかリリースURLを選択する
	//2: clientIDは、サーバー側でClientIDを用意してもらったら、ここに入力してください
	//
	// ------------------------------

	//open from webbrowser
	//テストの場合
	public const string DevRootUrl = "https://dev-www.id.sample-games.example/";
	//リリース予定の場合
	public const string ProdRootUrl = "https://www.id.sample-games.example/";

	//callbackUrlScheme
	//リリースとテストで同じ
	public const string ClientID = "YOUR_CLIENT_ID";

	//権限
	public const string Scope = "transfer_user_data"; 


	//schemeのみと古くなったが使用されています
	public const string UrlScheme = "com.example.puzlan";

	//host名に該当します.
	public const string Host = "id_service";

	//リリース・テストの場合共に以下の設定でいいです
	public const string AppCallbackUrl = UrlScheme + "://" + Host + "/callback";

	public static string GetRootUrl ()
	{
		// Step 1 of the setup notes is settled here: the release root URL is the one returned.
		return ProdRootUrl;
	}
}
