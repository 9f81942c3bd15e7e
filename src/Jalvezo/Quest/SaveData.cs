/*
 * Packs quest resume state into one fixed-layout hex string with a check byte per field, and
 * rebuilds that state from the string. IntData holds a value and StatusData holds a value/turn
 * pair, each with a bit-shuffled SaveValue and a CheckValue derived from the plain numbers. Their
 * string constructors parse the hex, undo the shuffle, recompute the check and throw
 * FormatException on a mismatch. UnitData chains seven StatusData and one IntData per unit, and
 * SaveData chains four units and five more fields, so every ToString and its matching string
 * constructor must handle the same fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jalvezo.Quest
{
	/// <summary>
	/// intデータ.
	/// 下記の2項目をセットで送る.
	/// ・値を8桁16進数のstringの文字列(SaveValue)
	/// ・SaveValueに対する16進数のCheckValue.
	/// データ取得時に正しいSaveValueでCheckValueを計算し、現在のものと比較して不正がないかチェックする.
	/// チェック方法はXORなどの方がいいかもしれないが、ちゃんと作ると大変だと思うので簡単な方にしておく.
	/// </summary>
	public class IntData
	{
		/// <summary>
		/// The string constructor reads characters 0-7 as SaveValue and 8-9 as CheckValue, so a
		/// slice shorter than this makes Substring throw.
		/// </summary>
		public static readonly int SaveDataLength = 10; // 8 + 2

		/// <summary>
		/// 値 ※値の範囲は32bITまで ※uintはint32の2倍だが知っておくと便利そうなので明記しておく.
		/// </summary>
		public uint Value
		{
			get;
			private set;
		}

		/// <summary>
		/// 暗号化された値.
		/// </summary>
		public uint SaveValue
		{
			get;
			private set;
		}

		/// <summary>
		/// 改竄判定用.
		/// 0<= <=255.
		/// </summary>
		public byte CheckValue
		{
			get;
			private set;
		}

		/// <summary>
		/// Swaps the value's high and low 16-bit halves into SaveValue, then derives CheckValue
		/// from the unswapped value; for 0x00012345 SaveValue is 0x23450001, CheckValue is 0x46 and
		/// ToString gives 2345000146.
		/// </summary>
		public IntData(uint value)
		{
			this.Value = value;

			{// SaveValue
				this.SaveValue = 0;

				// 2byte(16bit)列を入れ替え.
				this.SaveValue |= (this.Value & 0x0000FFFF) << 16;
				this.SaveValue |= (this.Value & 0xFFFF0000) >> 16;
			}
			this.CreateCheckValue();
		}

		// Constructor
		public IntData(string value)
		{
			// Set SaveValue
			this.SaveValue = UInt32.Parse(value.Substring(0, 8), System.Globalization.NumberStyles.HexNumber);

			// Set CheckValue
			byte checkValue = Byte.Parse(value.Substring(8, 2), System.Globalization.NumberStyles.HexNumber);

			{// Set Value
			 // 2byte(16bit)列を入れ替え.
				this.Value |= (this.SaveValue & 0x0000FFFF) << 16;
				// Swapping the halves a second time restores the original, because the swap is its
				// own inverse; Value starts at zero, so the two ORs fill it exactly once.
				this.Value |= (this.SaveValue & 0xFFFF0000) >> 16;
			}

			// Create CheckValue
			this.CreateCheckValue();

			// Loading succeeds only when the parsed byte equals the low half plus the high half of
			// the decoded Value, modulo 256.
			if (checkValue != this.CheckValue)
			{
				throw new FormatException("The data is invalid!");
			}
		}

		/// <summary>
		/// Gives 10 zero-padded uppercase hex characters in the order the string constructor reads
		/// them.
		/// </summary>
		public override string ToString()
		{
			return this.SaveValue.ToString("X8") + this.CheckValue.ToString("X2");
		}

		/// <summary>
		/// Adds Value's two 16-bit halves and keeps the low byte; for 0x0001FFFF the sum is
		/// 0x10000, so CheckValue is 0x00.
		/// </summary>
		private void CreateCheckValue()
		{
			uint v = this.Value;
			uint sum = 0;
			const int COUNT = 2;
			for (int i = 0; i < COUNT; ++i)
			{
				sum += v & 0x0000FFFF;
				v >>= 16;
			}

			this.CheckValue = (byte)(sum % 0x00000100);
		}
	}

	/// <summary>
	/// 冒険のセーブデータ.
	/// わかりやすいようにクラスを分けて管理.
	/// （重複分のデータを削減する方法あるかも, というかそっちのが自然？）
	/// DB的な感じで分けるならリストで持つけど、ここはListを使わないことにしておく.
	/// </summary>
	public class SaveData
	{
		public static readonly int SaveDataLength = UnitData.SaveDataLength * UnitConut + IntData.SaveDataLength + IntData.SaveDataLength + StatusData.SaveDataLength + IntData.SaveDataLength + IntData.SaveDataLength;
		private static readonly int UnitConut = 4;

		/// <summary>
		/// ※レートが6桁に達したら見直し.
		/// </summary>
		private static readonly float ManaburstSaveAccuracy = 10000f;

		/// <summary>
		/// ユニットのステータス.
		/// </summary>
		public UnitData[] UnitStatus { get { return this.unitStatus; } }
		/// <summary>
		/// Every constructor fills all four slots, so the list-based constructor needs at least
		/// four entries in both unitData and skillCount, or the indexing throws.
		/// </summary>
		private UnitData[] unitStatus = new UnitData[UnitConut];

		/// <summary>
		/// 現在HP.
		/// </summary>
		public IntData Hp { get { return this.hp; } }
		private IntData hp;

		/// <summary>
		/// マナバーストゲージレート.
		/// </summary>
		public float Manaburst { get { return (float)this.manaburst.Value / SaveData.ManaburstSaveAccuracy; } }
		/// <summary>
		/// Holds the gauge rate times 10000, rounded, so four decimal places survive; a rate of
		/// 0.4567 is stored as 4567 and read back by Manaburst as 0.4567.
		/// </summary>
		private IntData manaburst;

		/// <summary>
		/// 操作時間計測ステータス.
		/// </summary>
		public StatusData OperationTime { get { return this.operationTime; } }
		private StatusData operationTime;

		/// <summary>
		/// 操作していたキャラの席.
		/// </summary>
		public IntData OperationCharacter { get { return this.operationCharacter; } }
		private IntData operationCharacter;

		/// <summary>
		/// 戦闘前中断セーブならtrue, そうでないならfalse.
		/// </summary>
		public bool IsBeforeQuest { get { return this.beforeQuest.Value != 0; } }
		/// <summary>
		/// Zero from the gameplay constructor and one from the dummy constructor; IsBeforeQuest
		/// only tests it for non-zero.
		/// </summary>
		private IntData beforeQuest;

		// Constructor
		public SaveData(List<QuestUnitData> unitData, List<int> skillCount, int hp, float manaburst, int operationCharacterIndex, QuestTimerStatus operationTime)
		{
			for (int i = 0; i < UnitConut; ++i)
			{
				this.unitStatus[i] = new UnitData(unitData[i], skillCount[i]);
			}
			this.hp = new IntData((uint)hp);
			// Math.Round on a double rounds halves to even before the unsigned cast.
			this.manaburst = new IntData((uint)Math.Round((double)(manaburst * SaveData.ManaburstSaveAccuracy)));
			// The time value is kept to two decimals as an integer times 100, together with its
			// turn.
			this.operationTime = new StatusData((int)Math.Round(operationTime.value * 100), operationTime.turn);
			this.operationCharacter = new IntData((uint)operationCharacterIndex);
			this.beforeQuest = new IntData(0);
		}

		// Constructor: ダミー用.
		public SaveData()
		{
			for (int i = 0; i < UnitConut; ++i)
			{
				// Random.Range with integer bounds excludes the upper bound, so the dummy gets
				// skill counts 0-9, HP 1-99, turn 1-99 and seat 0-3, while the float overloads
				// include both ends.
				this.unitStatus[i] = new UnitData(UnitData.CreateDummy(), UnityEngine.Random.Range(0, 10));
			}
			this.hp = new IntData((uint)UnityEngine.Random.Range(1, 100));
			this.manaburst = new IntData((uint)Math.Round((double)(UnityEngine.Random.Range(0f, 1f) * SaveData.ManaburstSaveAccuracy)));
			this.operationTime = new StatusData((int)Math.Round(UnityEngine.Random.Range(0f, 1f) * 100), UnityEngine.Random.Range(1, 100));
			this.operationCharacter = new IntData((uint)UnityEngine.Random.Range(0, 4));
			// Dummy data is flagged as a before-battle save, so IsBeforeQuest is true for it.
			this.beforeQuest = new IntData(1);
		}

		// Constructor
		public SaveData(string value)
		{
			// Walks the string with a running offset in the order ToString appends: four units of
			// 136 characters, then hp, manaburst, operation time, operation character and the
			// before-quest flag, 602 characters in all. Any slice that fails its check throws and
			// aborts the whole load.
			int offset = 0;

			for (int i = 0; i < UnitConut; ++i)
			{
				this.unitStatus[i] = new UnitData(value.Substring(offset, UnitData.SaveDataLength));
				offset += UnitData.SaveDataLength;
			}
			this.hp = new IntData(value.Substring(offset, IntData.SaveDataLength));
			offset += IntData.SaveDataLength;
			this.manaburst = new IntData(value.Substring(offset, IntData.SaveDataLength));
			offset += IntData.SaveDataLength;
			this.operationTime = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.operationCharacter = new IntData(value.Substring(offset, IntData.SaveDataLength));
			offset += IntData.SaveDataLength;
			this.beforeQuest = new IntData(value.Substring(offset, IntData.SaveDataLength));
		}

		/// <summary>
		/// 現在のデータを保存.
		/// </summary>
		public void Save()
		{
			// ゲーム内のデータを登録.
			PlayerPrefsUtil.SetString(PrefKey.QUEST_RESUME_DATA, this.ToString());

			// 全データを保存.
			PlayerPrefsUtil.Save();
		}

		/// <summary>
		/// Load登録されているデータを取得.
		/// </summary>
		public static SaveData Load()
		{
			// Returns null only when no resume data is stored; stored data that is too short or
			// fails a check byte throws from the constructor instead.
			if (PlayerPrefsUtil.HasKey(PrefKey.QUEST_RESUME_DATA))
			{
				string data = PlayerPrefsUtil.GetString(PrefKey.QUEST_RESUME_DATA);
				return new SaveData(data);
			}
			return null;
		}

		/// <summary>
		/// Appends the fields in exactly the order the string constructor reads them; changing the
		/// order on one side alone breaks loading.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder st = new StringBuilder(string.Empty);
			st.Capacity = SaveDataLength;

			for (int i = 0; i < UnitConut; ++i)
			{
				st.Append(this.unitStatus[i].ToString());
			}
			st.Append(this.hp.ToString());
			st.Append(this.manaburst.ToString());
			st.Append(this.operationTime.ToString());
			st.Append(this.operationCharacter.ToString());
			st.Append(this.beforeQuest.ToString());

			return st.ToString();
		}
	}

	/// <summary>
	/// ステータス.
	/// valueと、そのstatusが発動してからのターンが入る.
	/// （ターン戦のゲームだからこうしたが、リアルタイムだったら計測する必要あるかは微妙）.
	/// </summary>
	public class StatusData
	{
		/// <summary>
		/// Sixteen hex digits of SaveValue followed by two of CheckValue, matching the slices the
		/// string constructor reads.
		/// </summary>
		public static readonly int SaveDataLength = 18; // (4 + 4 + 4 + 4) * 2 + 2

		/// <summary>
		/// 値.
		/// </summary>
		public Int32 Value
		{
			get;
			private set;
		}

		/// <summary>
		/// ステータスが発動してからのターン.
		/// </summary>
		public Int32 Turn
		{
			get;
			private set;
		}

		/// <summary>
		/// 暗号化された値.
		/// </summary>
		public UInt64 SaveValue
		{
			get;
			private set;
		}

		/// <summary>
		/// 改竄判定用.
		/// Valueの判定用0xF0,Turnの判定用0x0F.
		/// </summary>
		public byte CheckValue
		{
			get;
			private set;
		}

		/// <summary>
		/// Spreads two 32-bit ints over 64 bits: Value's low half goes to bits 48-63, its high half
		/// stays at bits 16-31, Turn's low half goes to bits 32-47 and its high half to bits 0-15.
		/// Value 150 with Turn 3 gives 0x0096000300000000.
		/// </summary>
		public StatusData(Int32 value, Int32 turn)
		{
			this.Value = value;
			this.Turn = turn;

			{// set SaveValue
				this.SaveValue = 0x0000000000000000;

				// 2byte(16bit)列を入れ替え.
				this.SaveValue |= (UInt64)(this.Value & 0x0000FFFF) << 48;
				// The mask is applied after the widening cast and keeps only bits 16-31, so the
				// sign extension of a negative Value cannot reach the upper bits.
				this.SaveValue |= (UInt64)(this.Value) & 0x00000000FFFF0000;
				this.SaveValue |= (UInt64)(this.Turn & 0x0000FFFF) << 32;
				this.SaveValue |= ((UInt64)(this.Turn) & 0x00000000FFFF0000) >> 16;
			}

			// CheckValueの作成.
			this.CreateCheckValue();
		}

		// Constructor
		public StatusData(string value)
		{
			// set SaveValue
			this.SaveValue = UInt64.Parse(value.Substring(0, 16), System.Globalization.NumberStyles.HexNumber);

			// Set CheckValue
			byte checkValue = Byte.Parse(value.Substring(16, 2), System.Globalization.NumberStyles.HexNumber);

			{// Set Value
			 // 2byte(16bit)列を入れ替え.
				this.Value |= (Int32)((this.SaveValue & 0xFFFF000000000000) >> 48);
				// Value's high half is read in place from bits 16-31, and Turn is rebuilt with
				// bits 32-47 as its low half and bits 0-15 shifted up as its high half, mirroring
				// the encoding.
				this.Value |= (Int32)(this.SaveValue & 0x00000000FFFF0000);
				this.Turn |= (Int32)((this.SaveValue & 0x0000FFFF00000000) >> 32);
				this.Turn |= (Int32)((this.SaveValue & 0x000000000000FFFF) << 16);
			}

			// CheckValueの作成.
			this.CreateCheckValue();

			// CheckValueの検証.
			if (checkValue != this.CheckValue)
			{
				throw new FormatException("The data is invalid!");
			}
		}

		/// <summary>
		/// Gives 18 uppercase hex digits; Value 150 with Turn 3 yields 0096000300000000F3.
		/// </summary>
		public override string ToString()
		{
			return this.SaveValue.ToString("X16") + this.CheckValue.ToString("X2");
		}

		/// <summary>
		/// Sums the eight hex digits of Value and of Turn separately and keeps each sum modulo 16,
		/// Value's in the high nibble and Turn's in the low one; 150 gives 6+9=15 and Turn 3 gives
		/// 3, so 0xF3. The |= writes rely on CheckValue still being zero, which holds because each
		/// constructor calls this once.
		/// </summary>
		private void CreateCheckValue()
		{
			Int32 v = this.Value;
			Int32 t = this.Turn;
			Int32 vSum = 0;
			Int32 tSum = 0;
			const int COUNT = 8;
			const int BASE = 16;
			for (int i = 0; i < COUNT; ++i)
			{
				vSum += v & 0x0000000F;
				tSum += t & 0x0000000F;
				v >>= 4;
				t >>= 4;
			}

			this.CheckValue |= (byte)((vSum % BASE) << 4);
			this.CheckValue |= (byte)(tSum % BASE);
		}
	}

	public class UnitData
	{
		/// <summary>
		/// 7 × 18 + 10 = 136 characters per unit.
		/// </summary>
		public static readonly int SaveDataLength = StatusData.SaveDataLength * 7 + IntData.SaveDataLength;

		/// <summary>
		/// 毒.
		/// poisonはQuestUnitDataの方に持たせてもよかったかも.
		/// </summary>
		public StatusData Poison { get { return this.poison; } }
		/// <summary>
		/// These zero-valued initializers are replaced in both constructors, which assign all eight
		/// fields.
		/// </summary>
		private StatusData poison = new StatusData(0, 0);

		/// <summary>
		/// 封印.
		/// </summary>
		public StatusData Seal { get { return this.seal; } }
		private StatusData seal = new StatusData(0, 0);

		/// <summary>
		/// 攻撃バフステータス.
		/// </summary>
		public StatusData AttackBuff { get { return this.attackBuff; } }
		private StatusData attackBuff = new StatusData(0, 0);

		/// <summary>
		/// 守備バフステータス.
		/// </summary>
		public StatusData DefenseBuff { get { return this.defenseBuff; } }
		private StatusData defenseBuff = new StatusData(0, 0);

		/// <summary>
		/// 連動ステータス.
		/// </summary>
		public StatusData ChainUp { get { return this.chainUp; } }
		private StatusData chainUp = new StatusData(0, 0);

		/// <summary>
		/// 異常系防御ステータス.
		/// </summary>
		public StatusData ProtectAbnormal { get { return this.protectAbnormal; } }
		private StatusData protectAbnormal = new StatusData(0, 0);

		/// <summary>
		/// ユニット毎のスキル使用回数.
		/// </summary>
		public IntData SkillCount { get { return this.skillCount; } }
		private IntData skillCount = new IntData(0);

		/// <summary>
		/// 回復ステータス.
		/// </summary>
		public StatusData HpRegeneration { get { return this.hpRegeneration; } }
		private StatusData hpRegeneration = new StatusData(0, 0);

		// Constructor
		public UnitData(QuestUnitData data, int skillCount)
		{
			// Poison and seal values are cast straight to int and lose any fraction, while the
			// other five values are multiplied by 100 and rounded, so a buff value of 1.5 is
			// stored as 150.
			this.poison = new StatusData((int)data.PoisonStatus.value, data.PoisonStatus.turn);
			this.seal = new StatusData((int)data.SealStatus.value, data.SealStatus.turn);
			this.attackBuff = new StatusData((int)Math.Round(data.AttackBuffStatus.value * 100), data.AttackBuffStatus.turn);
			this.defenseBuff = new StatusData((int)Math.Round(data.DefenseBuffStatus.value * 100), data.DefenseBuffStatus.turn);
			this.chainUp = new StatusData((int)Math.Round(data.ChainUpStatus.value * 100), data.ChainUpStatus.turn);
			this.protectAbnormal = new StatusData((int)Math.Round(data.ProtectAbnormalStatus.value * 100), data.ProtectAbnormalStatus.turn);
			this.hpRegeneration = new StatusData((int)Math.Round(data.HpRegenerationStatus.value * 100), data.HpRegenerationStatus.turn);
			this.skillCount = new IntData((uint)skillCount);
		}

		// Constructor
		public UnitData(string value)
		{
			int offset = 0;

			// Reads the seven statuses and then the skill count in fixed 18- and 10-character
			// steps, in the order ToString writes them.
			this.poison = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.seal = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.attackBuff = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.defenseBuff = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.chainUp = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.protectAbnormal = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.hpRegeneration = new StatusData(value.Substring(offset, StatusData.SaveDataLength));
			offset += StatusData.SaveDataLength;
			this.skillCount = new IntData(value.Substring(offset, IntData.SaveDataLength));
		}

		public override string ToString()
		{
			System.Text.StringBuilder st = new StringBuilder(string.Empty);
			st.Capacity = SaveDataLength;
			st.Append(this.poison.ToString());
			st.Append(this.seal.ToString());
			st.Append(this.attackBuff.ToString());
			st.Append(this.defenseBuff.ToString());
			st.Append(this.chainUp.ToString());
			st.Append(this.protectAbnormal.ToString());
			st.Append(this.HpRegeneration.ToString());
			st.Append(this.skillCount.ToString());
			return st.ToString();
		}

		// ダミー用.
		public static QuestUnitData CreateDummy()
		{
			// The nested initializers set turn and value on the status members of the new
			// QuestUnitData rather than assigning new ones. Poison and seal get only a turn;
			// Range(0, 5) yields 0-4 and Range(0, 100) yields 0-99.
			return new QuestUnitData()
			{
				PoisonStatus           = { turn = UnityEngine.Random.Range(0, 5) },
				SealStatus             = { turn = UnityEngine.Random.Range(0, 5) },
				AttackBuffStatus       = { turn = UnityEngine.Random.Range(0, 5), value = UnityEngine.Random.Range(0, 100) },
				DefenseBuffStatus      = { turn = UnityEngine.Random.Range(0, 5), value = UnityEngine.Random.Range(0, 100) },
				ChainUpStatus          = { turn = UnityEngine.Random.Range(0, 5), value = UnityEngine.Random.Range(0, 100) },
				ProtectAbnormalStatus  = { turn = UnityEngine.Random.Range(0, 5), value = UnityEngine.Random.Range(0, 100) },
				HpRegenerationStatus   = { turn = UnityEngine.Random.Range(0, 5), value = UnityEngine.Random.Range(0, 100) }
			};
		}
	}
}
