using System;



namespace Utage
{
	/// <summary>
	/// エラーメッセージの種類別のメッセージ
	/// </summary>
	public enum AdvErrorMsg
	{
		/// <summary>
		/// Values are implicit from Import = 0 to EndSceneGallery = 16, so inserting a member
		/// shifts every later one.
		/// </summary>
		Import,	//!< シーナリオデータのインポートエラー
		NotLinkedScenarioLabel,	//!< シーナリオエラー：リンクされていないシーナリオラベル
		RedefinitionScenarioLabel,			//!< シーナリオエラー：シーナリオラベルが再定義されている
		NotFoundScnarioLabel,				//!< シーナリオエラー：シーナリオラベルが見つからない
		NotSettingSheet,				//!< シート名が定義されていない
		UnknownTag,				//!< 未知のタグ
		SoundType,				//!< サウンド情報の種類が不正
		BgLayerIsNotDefined,				//!< Bgレイヤーが定義されていない
		ReadLayerSaveData,				//!< レイヤー情報が読み込めない
		ElseIf,				//!< ElseIfが正常に定義されていない
		Else,				//!< Elseが正常に定義されていない
		EndIf,				//!< EndIfが正常に定義されていない
		CommnadParseNull,				//!< コマンドのパースにしっぱいした
		NotScenarioLabel,			//!< ラベルの名前付けが違うのでシナリオラベルに割り当てられない
		NotFoundTweenGameObject,//!< Tweenしようとしたゲームオブジェクトが見つからない
		UpdateSceneLabel,				//!<シーンを更新しようとして、更新できる状態じゃない
		EndSceneGallery,				//!<ギャラリーの終了
	};

	///アセットファイルの暗号方法
	public enum AssetFileCryptType
	{
		None,	//!<暗号の形式なし
		Utage,	//!<Utageの暗号形式
		Custom	//!<カスタムの暗号形式を使用する
	};

	///ロード時に使う処理
	[FlagsAttribute]
	public enum AssetFileLoadFlags
	{
		/// <summary>
		/// The flags are powers of two, so they combine; for example, Streaming | Tsv is 9.
		/// </summary>
		None = 0,      // Do nothing.
		Streaming = 1,
		Audio3D = 2, 
		TextureMipmap = 4,
		Tsv = 8
	}

	/// <summary>
	/// アセットファイルの保存されている形式
	/// </summary>
	public enum AssetFileStrageType
	{
		/// <summary>
		/// Web is 0, so it is also the default storage type.
		/// </summary>
		Web,			//!< Webに置いてある場合
		WebNocache,		//!< Webだけどキャッシュしない
		StreamingAssets,//!< StreamingAssetsに置いてある場合
		Resources,		//!< Resourcesに置いてある場合
	};

	/// <summary>
	/// アセットファイルのタイプ
	/// </summary>
	public enum AssetFileType
	{
		Text,			//!< テキスト
		Bytes,			//!< バイナリ
		Texture,		//!< テクスチャ
		Sound,			//!< サウンド
		Csv,			//!< Csv
		ASSET_BUNDLE
	};


	//CSVの区切り文字の形式
	public enum CsvType
	{
		/// <summary>
		/// Csv is 0, so it is the default delimiter type.
		/// </summary>
		Csv,	//<区切り文字はカンマ
		Tsv,	//<区切り文字はタブ
	};

	//言語
	public enum LanguageName
	{
		English,//!<英語
		Japanese,//!<日本語
	};



	/// <summary>
	/// 音の種類
	/// </summary>
	public enum SoundType
	{
		/// <summary>
		/// Max equals 4, the number of members above it, and keeping it last keeps that true.
		/// </summary>
		Bgm,
		Se,
		Ambience,
		Voice,
		Max,

	}
	//ボイスの止め方
	public enum VoiceStopType
	{
		OnNextVoice,		//!< ボイス再生中に別のボイスが始まったら
		OnClick,			//!< クリックで止める
	}
}
