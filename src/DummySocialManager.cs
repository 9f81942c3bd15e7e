using System;

/// <summary>
/// ダミーのSNS連携情報。
/// </summary>
public class DummySocialManager : SocialManagerBase
{
	/// <summary>
	/// シングルトンのインスタンス。
	/// </summary>
	private static DummySocialManager instance;

	/// <summary>
	/// 結果を返すコールバック（固定で結果を返す必要がないので、一応ね）
	/// </summary>
	private Action<DataLinkResult> resultCallback;

	/// <summary>
	/// コンストラクタ。
	/// </summary>
	private DummySocialManager()
	{
	}

	/// <summary>
	/// シングルトンのインスタンスを取得するプロパティ。
	/// </summary>
	public static DummySocialManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Created on first access and kept for the process lifetime.
				instance = new DummySocialManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	public override void IsSignIn(Action<bool> callback)
	{
		// 連携なしを返す。
		callback(false);
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	public override void SignOut()
	{
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	public override void Link(Action<DataLinkResult> resultCallback, Peldaria.DataLink linkStatus)
	{
		// コールバックを記録しておきます。
		this.resultCallback = resultCallback;
		// あとはコールバックを実行して終わり。
		ExecResultCallback();
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	public override void Unlink(Action<DataLinkResult> resultCallback = null)
	{
		// コールバックを記録しておきます。
		this.resultCallback = resultCallback;
		// あとはコールバックを実行して終わり。
		ExecResultCallback();
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	protected override void ApiErrorCodeCallback(Peldaria.ErrorCode errorCode)
	{
		// ダミーは使わないけどねぇ。
		ExecResultCallback();
	}

	/// <summary>
	/// 処理結果をコールバックします。
	/// </summary>
	private void ExecResultCallback()
	{
		// コールバックを実行します。
		if (resultCallback == null)
		{
			// Unlink may be called without a callback, so this returns before building a result
			// and the call ends silently.
			return;
		}
		DataLinkResult result = new DataLinkResult();

		// Every call reports no service and a login error, so callers always see the link as
		// absent.
		result.ServiceType = DataLinkServiceType.None;
		result.Error = DataLinkErrorType.LoginError;
		resultCallback(result);
	}
}
