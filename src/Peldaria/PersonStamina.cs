/*
 * Tracks a player's stamina as a stored count plus the millisecond time at which it becomes full,
 * and derives the live value from the current clock. Every constructor that receives data, and
 * Deserialize, calls Initialize to load the cap and the per-point regeneration time from
 * ConstantManager; the parameterless constructor leaves both at 0. The dictionary form and the
 * Photon stream form each carry only current_stamina and full_regenarated_at, in that order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	/// <summary>
	/// スタミナ情報を保持するクラス
	/// </summary>
	[Serializable]
	public class PersonStamina: IDLiteBase, IPhotonSerializable
	{
		/// <summary>スタミナが保持できる最大数</summary> 
		public int MaxStaminaCount { get; private set; }
		/// <summary>スタミナを回復するミリ秒</summary> 
		public long StaminaRegenarateTime { get; private set; }

		/// <summary>
		/// 全回復の残り時間
		/// </summary>
		public long RemainTime
		{
			get
			{
				// Clamped to 0 once full_regenarated_at is now or in the past, so callers never
				// see a negative wait.
				return full_regenarated_at > DateUtil.Now ? full_regenarated_at - DateUtil.Now : 0;
			}
		}
		/// <summary>
		/// 現在のスタミナ
		/// </summary>
		public int CurrentStamina
		{
			get
			{
				if (RemainTime <= 0)
				{
					// Once fully regenerated, a stored count above the cap is kept as is;
					// otherwise the cap itself is reported.
					if (current_stamina > MaxStaminaCount)
						return current_stamina;
					else
						return MaxStaminaCount;
				}
				// Each started regeneration period counts as one missing point: with 1000 ms per
				// point, a remaining 2500 ms gives 2499/1000+1 = 3 missing, and exactly 1000 ms
				// gives 999/1000+1 = 1, not 2.
				int shortage = (int)(RemainTime - 1) / (int)StaminaRegenarateTime + 1;
				return MaxStaminaCount - shortage;
			}
		}
		/// <summary>現在のスタミナ</summary> 
		public int current_stamina;
		/// <summary>全回復時刻(ミリ秒)</summary> 
		public long full_regenarated_at;

		/// <summary>
		/// PersonStamina初期化メソッド
		/// </summary>
		public PersonStamina()
		{
		}

		/// <summary>
		/// PersonStamina初期化メソッド
		/// </summary>
		/// <param name="current_stamina">スタミナの現在値</param>
		/// <param name="full_regenarated_at">スタミナの回復時刻</param>
		public PersonStamina(int current_stamina, long full_regenarated_at)
		{
			this.current_stamina = current_stamina;
			this.full_regenarated_at = full_regenarated_at;
			Initialize();
		}

		/// <summary>
		/// PersonStamina初期化メソッド
		/// </summary>
		/// <param name="dict">ハッシュ</param>
		public PersonStamina(IDictionary dict)
		{
			current_stamina = ParseInt(GetItem(dict, "current_stamina"));
			full_regenarated_at = ParseLong(GetItem(dict, "full_regenarated_at"));
			Initialize();
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Initialize()
		{
			MaxStaminaCount = ConstantManager.GetValue(ConstantMasterKeys.StaminaRegenerableMax);
			StaminaRegenarateTime = ConstantManager.GetValue(ConstantMasterKeys.StaminaRegenarateDuration);
		}

		/// <summary>
		/// 文字列表記
		/// </summary>
		/// <returns>文字列表記</returns>
		public override string ToString()
		{
			return "PersonStamina(current_stamina=" + current_stamina + ", full_regenarated_at=" + full_regenarated_at + ")";
		}

		/// <summary>
		/// Dictionaryにシリアライズする
		/// </summary>
		/// <returns>シリアライズしたDictionaryオブジェクト</returns>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>() {
				{ "current_stamina", current_stamina },
				{ "full_regenarated_at", full_regenarated_at }
			};
		}

		/// <summary>
		/// PhotonEngine用により直接 MemoryStream にシリアライズする
		/// </summary>
		/// <param name="ms">シリアライズ先の MemoryStream</param>
		public void Serialize(MemoryStream ms)
		{
			// Field order here is the stream format and must match Deserialize.
			PhotonSerializeUtil.Write(ms, current_stamina);
			PhotonSerializeUtil.Write(ms, full_regenarated_at);
		}

		/// <summary>
		/// PhotonEngine用。シリアライズされた MemoryStreamから直接データを復元する。
		/// </summary>
		/// <param name="ms">データが保存された MemoryStream</param>
		public void Deserialize(MemoryStream ms)
		{
			current_stamina = PhotonSerializeUtil.ReadInt(ms);
			full_regenarated_at = PhotonSerializeUtil.ReadLong(ms);
			// Refreshes the cap and regeneration time, since a stream-built object may have come
			// from the parameterless constructor.
			Initialize();
		}
	}
}
