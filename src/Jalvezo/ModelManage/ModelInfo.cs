/*
 * Describes one model as read from or written to JSON: its type, asset paths in a ModelPath
 * subclass, optional constant-effect paths and nodes, shadow type, animator controller path and a
 * list of motion states. FromJson and ToJson use the same keys. The optional effect fields are
 * written only when non-null, mirroring FromJson, which sets them only when their keys exist.
 * Validate checks a filled instance before import and leaves per-state checks to MotionStateInfo.
 * Constants holds name-string arrays.
 */
using System.Collections.Generic;
using System;
using MiniJSON;

namespace Jalvezo.ModelManage
{

	/// <summary>
	/// 主に任意のアクションを表す定数
	/// </summary>
	public static class Constants 
	{
		public static readonly string[] ModelTypeNames = new string[]
		{
			"プレイヤーキャラ",
			"エネミーなど",
			
		};
		
		public static readonly string[] MotionEventTypeNames =
		{
			"任意のアクション",
			"エフェクトの発生",
			"サウンドの再生",
			"通常攻撃のヒット",
			"画面揺れを発生",
			"スキルの開始を通知",
			"スキルのヒット",
			"スキルの終了の通知",
			"敵ののけぞり",
		};
		
		public static readonly string[] ShadowTypeNames = 
		{
			"サイズ S",
			"サイズ M",
			"サイズ L",
			"なし",
		};
	}
	
	/// <summary>
	/// モデル情報
	/// </summary>
	public class ModelInfo
	{
		/// <summary>
		/// 対象のゲームオブジェクト名。ダンプ用なので、実装としては持たない。
		/// しかし拡張前提なので持っている。
		/// </summary>
		public string name;
		
		/// <summary>
		/// 目的となるゲームオブジェクトの種類
		/// </summary>
		public ModelType type;
		
		/// <summary>
		/// 定常出し続けるエフェクトの情報を保持
		/// </summary>
		public string constantEffectPath;
		public string constantEffectNode;
		public string subConstantEffectPath;
		public string subConstantEffectNode;
		
		/// <summary>
		/// ファイルパス情報を保持
		/// </summary>
		public ModelPath path;
		
		/// <summary>
		/// 影の種類
		/// </summary>
		public ShadowType shadowType;
		
		/// <summary>
		/// AnimatorController のパス情報。アニメーションを制御する情報
		/// ステートの操作対象とする場合に参照し、その他はエラーチェックのみ
		/// </summary>
		public string animatorControllerPath;
		
		/// <summary>
		/// 制御するステートの一覧
		/// </summary>
		public List<MotionStateInfo> stateInfos;
		
		/// <summary>
		/// 空の初期化
		/// </summary>
		public ModelInfo()
		{
			// The empty model pairs the Job type with a JobPath, so Validate's type check passes,
			// but its empty name and controller path still fail Validate.
			name 	= string.Empty;
			type 	= ModelType.Job;
			path 	= new JobPath();
			animatorControllerPath = string.Empty;
			stateInfos = new List<MotionStateInfo>();
		}
		
		/// <summary>
		/// 値を初期化したコンストラクタ
		/// </summary>
		public ModelInfo(string name, ModelType type, ModelPath path, string animatorControllerPath)
		{
			this.name = name;
			this.type = type;
			this.path = path;
			this.animatorControllerPath = animatorControllerPath;
			stateInfos = new List<MotionStateInfo>();
		}
		
		public ModelInfo( Dictionary<string, object> json )
		{
			// stateInfos is not initialised before this call, which is why FromJson creates the
			// list when it is null.
			FromJson(json);
		}
		
		/// <summary>
		/// ステートに紐くイベントを取得する
		/// </summary>
		public List<MotionEventInfo> GetEventInfos(string stateName)
		{
			// Returns the first state whose name matches exactly. The result is that state's own
			// list, so edits to it change this model. A name with no match throws.
			foreach (var stateInfo in stateInfos)
			{
				if (stateInfo.stateName.Equals(stateName))
				{
					return stateInfo.eventInfos;
				}
			}
			
			throw new Exception("指定のステートがありません");
		}
		
		/// <summary>
		/// ステートの一覧を取得する
		/// </summary>
		public List<string> GetStateNames()
		{
			List<string>  stateNames = new List<string>(stateInfos.Count);
			foreach (var info in stateInfos)
			{
				stateNames.Add(info.stateName);
			}
			
			return stateNames;
		}
		
		/// <summary>
		/// JSON出力
		/// </summary>
		public Dictionary<string, object> ToJson()
		{
			var json = new Dictionary<string, object>();
			
			var modelType = ModelManageUtility.ModelTypeToString(type);
			json.Add("name", name);
			json.Add("modelType", modelType);
			
			// シャドウタイプの追加
			json.Add("shadowType", ModelManageUtility.ShadowTypeToString(shadowType));
			
			// 定常エフェクトの設定
			if (constantEffectPath != null)
			{
				json.Add("constantEffect", constantEffectPath);
				
			}
			if (constantEffectNode != null)
			{
				json.Add("constantEffectNode", constantEffectNode);
			}
			
			// サブ定常エフェクトの設定
			if (subConstantEffectPath != null)
			{
				json.Add("subConstantEffect", subConstantEffectPath);
				
			}
			if (subConstantEffectNode != null)
			{
				json.Add("subConstantEffectNode", subConstantEffectNode);
			}
			
			json.Add("path", path.ToJson());
			
			json.Add("animatorControllerPath", animatorControllerPath);
			// FromJson never reads stateCount and takes the states from the stateInfo list
			// instead.
			json.Add("stateCount", stateInfos.Count);
			
			var stateInfosJson = new List<object>();
			
			foreach (var stateInfo in stateInfos)
			{
				stateInfosJson.Add(stateInfo.ToJson());
			}
			
			json.Add("stateInfo", stateInfosJson);
			
			return json;
		}
		
		/// <summary>
		/// JSONから設定
		/// </summary>
		public void FromJson(Dictionary<string, object> json)
		{
			
			// modelType and shadowType are read with the indexer, so a file missing either key
			// throws KeyNotFoundException; the other keys fall back to defaults.
			var modelType = json["modelType"] as string;
			
			name = MiniJSONUtility.GetString(json, "name", string.Empty);
			type = ModelManageUtility.StringToModelType( modelType );
			// Only Job and Simple create a path object for path.FromJson to fill; any other type
			// leaves path as it was.
			switch(type)
			{
				case ModelType.Job : 
					path = new JobPath();
				break;
				
				case ModelType.Simple:
					path = new SimplePath();
				break;
			}
			
			shadowType = ModelManageUtility.StringToShadowType( json["shadowType"] as string );
			
			if(json.ContainsKey("constantEffect"))
			{
				constantEffectPath = MiniJSONUtility.GetString(json, "constantEffect", string.Empty);
			}
			if(json.ContainsKey("constantEffectNode"))
			{
				constantEffectNode = MiniJSONUtility.GetString(json, "constantEffectNode", string.Empty);
			}
			if(json.ContainsKey("subConstantEffect"))
			{
				subConstantEffectPath = MiniJSONUtility.GetString(json, "subConstantEffect", string.Empty);
			}
			if(json.ContainsKey("subConstantEffectNode"))
			{
				subConstantEffectNode = MiniJSONUtility.GetString(json, "subConstantEffectNode", string.Empty);
			}
			
			path.FromJson(MiniJSONUtility.GetDictionary(json, "path"));
			animatorControllerPath = MiniJSONUtility.GetString(json, "animatorControllerPath", string.Empty);
			
			if (stateInfos == null)
			{
				stateInfos = new List<MotionStateInfo>();
			}
			
			// Clearing makes a repeated FromJson replace the states instead of appending to them.
			stateInfos.Clear();
			
			// A missing stateInfo key gives an empty list and so no states. Each element is cast
			// to a dictionary, so a non-object entry throws InvalidCastException.
			var motionStateInfos = MiniJSONUtility.GetList(json, "stateInfo");
			
			foreach (Dictionary<string, object> info in motionStateInfos)
			{
				MotionStateInfo stateInfo = new MotionStateInfo();
				stateInfo.FromJson(info);
				
				stateInfos.Add(stateInfo);
			}
		}
		
		/// <summary>
		/// 情報が正しく登録されているかをインポート前にチェックする
		/// </summary>
		public static void Validate(ModelInfo info)
		{
			// Checks run in this order and the first failure throws, so a model with several
			// problems reports only the first one.
			if ( info == null )
			{
				throw new Exception("データがありません");
			}
			
			if (info.stateInfos == null)
			{
				throw new Exception("ステート情報が正しくありません");
			}
			
			if (info.path == null || string.IsNullOrEmpty(info.animatorControllerPath))
			{
				throw new Exception("ファイルパスが正しくありません");
			}
			
			if ( string.IsNullOrEmpty(info.name))
			{
				throw new Exception("モデル名が設定されてません");
			}
			
			// パスの情報が正しく設定されているかを確認
			string errorType = string.Empty;
			
			// A type other than Simple or Job skips the path-type check.
			switch(info.type)
			{
				case ModelType.Simple:
					if ( !(info.path is SimplePath) )
					{
						errorType = "シンプル";
					}
				break;
				
				case ModelType.Job:
					if ( !(info.path is JobPath) )
					{
						errorType = "ジョブ";
					}
				break;
			}
			
			if (!string.IsNullOrEmpty(errorType))
			{
				throw new Exception(errorType + "の情報が正しく設定されていません");
			}
			
			// ステートの情報もチェックする
			foreach (MotionStateInfo stateInfo in info.stateInfos)
			{
				try
				{
					// Each state is checked in list order, and the first invalid one ends
					// validation with its exception.
					MotionStateInfo.Validate(stateInfo);
					
				}
				catch (Exception e)
				{
					throw e;
				}
			}
		}
	}

}
