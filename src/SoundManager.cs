/*
 * Singleton wrapper over the Wwise sound engine that posts events, sets RTPC values, tracks loaded
 * banks and persists volumes. Instance creates it on first use from a Resources prefab, and Start
 * keeps it across scene loads. Start restores volumes from PlayerPrefs, then builds the
 * event-to-bank dictionary from the database. PostEvent uses that dictionary to find an event's
 * bank and loads the bank on demand before posting. loadedBanks records the banks loaded through
 * this manager; LoadBank and UnloadBank change it only when the engine reports success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Jalvezo.Common;
using Peldaria;
using System.Linq;

public class SoundManager : MonoBehaviour 
{
	public enum SoundType
	{
		Bgm,
		Se,
		Voice
	}

	/// <summary>
	/// PostEvent reports any result other than Succeed as Failed; the finer values come from the
	/// bank methods and CanPost.
	/// </summary>
	public enum Result
	{
		Succeed,
		Failed,
		DisableWwise,
		AlreadyLoaded,// 読み込み済みバンク
		NotLoadedBank,// 未読み込みバンク
		NotExistEvent,// 存在しないイベント
		NotExistBank,// 存在しないバンク
	}
	
	/// <summary>
	/// Used when no volume has been saved yet.
	/// </summary>
	private	static readonly float DefaultVolumeBgm = 75.0f;
	private	static readonly float DefaultVolumeSe = 75.0f;
	private	static readonly float DefaultVolumeVox = 75.0f;

	/// <summary>
	/// Passed as the pool id to every LoadBank call.
	/// </summary>
	private static readonly int PoolId = AkSoundEngine.AK_INVALID_POOL_ID;

	public static SoundManager Instance
	{
		get
		{
			if	(instance == null)
			{
				// Created on first access only; instance is assigned nowhere else.
				GameObject pref = Instantiate(Resources.Load("Default/Prefabs/Common/SoundManager", typeof(GameObject))) as GameObject;
				instance = pref.GetComponent<SoundManager>();
			}

			return instance;
		}
	}

	private static SoundManager instance;
	private List<string> loadedBanks = new List<string>();
	private Dictionary<string, SoundBankEventMaster> soundBankEventDict = new Dictionary<string, SoundBankEventMaster>();

	private float volumeBgm;
	public  float VolumeBgm
	{
		get { return volumeBgm; }
		private set { volumeBgm = value; }
	}

	private float volumeSe;
	public  float VolumeSe
	{
		get { return volumeSe; }
		private set { volumeSe = value; }
	}

	private float volumeVox;
	public  float VolumeVox
	{
		get { return volumeVox; }
		private set { volumeVox = value; }
	}

	/// <summary>
	/// Returns the live list, not a copy, so changes by callers alter this manager's bookkeeping.
	/// </summary>
	public List<string> LoadedBanks
	{
		get { return loadedBanks; }
	}

	/// <summary>
	/// 再生
	/// </summary>
	public Result PostEvent(string eventName)
	{
		// CanPost may load the event's bank as a side effect; NotExistEvent or a failed load both
		// come back as Failed.
		Result result = CanPost(eventName);
		if	(result != Result.Succeed)
		{
			return Result.Failed;
		}

		// The event is posted on this manager's GameObject; an invalid playing id means the engine
		// did not start it.
		if	(AkSoundEngine.PostEvent(eventName, gameObject) == AkSoundEngine.AK_INVALID_PLAYING_ID)
		{
			return Result.Failed;
		}

		return Result.Succeed;
	}

	public Result SetValue(string paramName, float value)
	{
		// No game object is passed, so the value is set without tying it to one emitter.
		AKRESULT akResult = AkSoundEngine.SetRTPCValue(paramName, value);

		if	(akResult == AKRESULT.AK_Success)
		{
			return Result.Succeed;
		}

		return Result.Failed;
	}

	/// <summary>
	/// 音量調整
	/// </summary>
	public Result TurnVolume(SoundType type, float volume)
	{
		// Stays Failed for a type not handled below; the volume is stored and saved only when the
		// engine accepts the value.
		Result result = Result.Failed;

		switch	(type)
		{
			case SoundType.Bgm:
				result = SetValue(SoundParams.System.VolumeBgm, volume);
				if	(result == Result.Succeed)
				{
					VolumeBgm = volume;
					PlayerPrefsUtil.SetFloat(PrefKey.SETTINGS_BGM_VOLUME, volume);
					PlayerPrefs.Save();
				}
				break;

			case SoundType.Se:
				result = SetValue(SoundParams.System.VolumeSe, volume);
				if	(result == Result.Succeed)
				{
					VolumeSe = volume;
					PlayerPrefsUtil.SetFloat(PrefKey.SETTINGS_SE_VOLUME, volume);
					PlayerPrefs.Save();
				}
				break;

			case SoundType.Voice:
				result = SetValue(SoundParams.System.VolumeVox, volume);
				if	(result == Result.Succeed)
				{
					VolumeVox = volume;
					PlayerPrefsUtil.SetFloat(PrefKey.SETTINGS_VOICE_VOLUME, volume);
					PlayerPrefs.Save();
				}
				break;
		}

		return result;
	}
	
	/// <summary>
	/// 音量の一時変更(視聴用)
	/// </summary>
	public Result TurnVolumeTemporary(SoundType type, float volume)
	{
		// Updates the volume properties but not PlayerPrefs, so the saved setting stays as it was.
		Result result = Result.Failed;
		
		switch	(type)
		{
		case SoundType.Bgm:
			result = SetValue(SoundParams.System.VolumeBgm, volume);
			if	(result == Result.Succeed)
			{
				VolumeBgm = volume;
			}
			break;
			
		case SoundType.Se:
			result = SetValue(SoundParams.System.VolumeSe, volume);
			if	(result == Result.Succeed)
			{
				VolumeSe = volume;
			}
			break;
			
		case SoundType.Voice:
			result = SetValue(SoundParams.System.VolumeVox, volume);
			if	(result == Result.Succeed)
			{
				VolumeVox = volume;
			}
			break;
		}
		
		return result;
	}

	/// <summary>
	/// サウンドバンクのロード
	/// </summary>
	public Result LoadBank(string bankName)
	{
		// A bank name already in the list returns AlreadyLoaded without calling the engine, so no
		// name is listed twice.
		if	(loadedBanks.Contains(bankName) == true)
		{
			return Result.AlreadyLoaded;
		}

		uint bankId;

		AKRESULT akResult = AkSoundEngine.LoadBank(bankName, PoolId, out bankId);
		if	(akResult == AKRESULT.AK_Success)
		{
			// The name is recorded before CheckStackBgmBanks is called, so that call sees the new
			// bank in the list.
			loadedBanks.Add(bankName);
			SoundBankManager.CheckStackBgmBanks();
			return Result.Succeed;
		}

		return Result.Failed;
	}

	/// <summary>
	/// サウンドバンクのアンロード
	/// </summary>
	public Result UnloadBank(string bankName)
	{
		// Only banks recorded in loadedBanks can be unloaded here.
		if	(loadedBanks.Contains(bankName) == false)
		{
			return Result.NotLoadedBank;
		}

		AKRESULT akResult = AkSoundEngine.UnloadBank(bankName, IntPtr.Zero);
		if	(akResult == AKRESULT.AK_Success)
		{
			loadedBanks.Remove(bankName);
			return Result.Succeed;
		}

		return Result.Failed;
	}

	/// <summary>
	/// すべてのバンクのアンロード
	/// </summary>
	public Result UnloadAll()
	{
		if	(loadedBanks.Count == 0)
		{
			return Result.NotLoadedBank;
		}

		// UnloadBank removes names from loadedBanks, so the loop walks a copy to avoid changing
		// the list it iterates.
		List<string> copy = new List<string>(loadedBanks);

		Result returnResult = Result.Succeed;

		foreach	(string bankName in copy)
		{
			Result loadBankResult = UnloadBank(bankName);

			// The first non-success result is kept while the remaining banks are still attempted;
			// for example, if the second of three fails, the third is still unloaded and Failed is
			// returned.
			if	(returnResult == Result.Succeed)
			{
				returnResult = loadBankResult;
			}
		}

		if	(returnResult == Result.Succeed)
		{
			return Result.Succeed;
		}

		return Result.Failed;
	}

	/// <summary>
	/// サウンドバンクの更新
	/// </summary>
	public Result UpdateSoundBankEventDict()
	{
		try
		{
			using(SoundBankEventMasterConnection connection = new SoundBankEventMasterConnection())
			{
				// Replaces the whole dictionary; on SqliteException the previous dictionary stays
				// in use.
				soundBankEventDict = connection.CreateSoundBankEventDict();
			}
		}
		catch(SqliteException)
		{
			return Result.Failed;
		}

		return Result.Succeed;
	}

	/// <summary>
	/// 再生できるかどうか
	/// </summary>
	private Result CanPost(string eventName)
	{
		// 存在しないイベント名
		if(soundBankEventDict.ContainsKey(eventName) == false)
		{
			return Result.NotExistEvent;
		}

		// The event's bank_path is used as the bank name for both the loaded check and LoadBank.
		string bankName = soundBankEventDict[eventName].bank_path;

		// 読み込み済みバンク
		if	(loadedBanks.Contains(bankName) == true)
		{
			return Result.Succeed;
		}

		// The result of loading the bank becomes the result of the check.
		return LoadBank(bankName);
	}

	/// <summary>
	/// サウンドの音量の初期化
	/// </summary>
	private void InitSoundVolume()
	{
		// Each volume is taken from PlayerPrefs or its default, then applied through TurnVolume,
		// which also writes it back to PlayerPrefs on success.
		if (PlayerPrefsUtil.HasKey(PrefKey.SETTINGS_BGM_VOLUME) == false)
		{
			VolumeBgm = DefaultVolumeBgm;
		}
		else
		{
			VolumeBgm = PlayerPrefsUtil.GetFloat(PrefKey.SETTINGS_BGM_VOLUME);
		}
		TurnVolume(SoundType.Bgm, VolumeBgm);

		if (PlayerPrefsUtil.HasKey(PrefKey.SETTINGS_SE_VOLUME) == false)
		{
			VolumeSe = DefaultVolumeSe;
		}
		else
		{
			VolumeSe = PlayerPrefsUtil.GetFloat(PrefKey.SETTINGS_SE_VOLUME);
		}
		TurnVolume(SoundType.Se, VolumeSe);

		if (PlayerPrefsUtil.HasKey(PrefKey.SETTINGS_VOICE_VOLUME) == false)
		{
			VolumeVox = DefaultVolumeVox;
		}
		else
		{
			VolumeVox = PlayerPrefsUtil.GetFloat(PrefKey.SETTINGS_VOICE_VOLUME);
		}
		TurnVolume(SoundType.Voice, VolumeVox);
	}

	private void Start()
	{
		// Volumes are applied before the dictionary is built; until UpdateSoundBankEventDict fills
		// it, the dictionary is empty and PostEvent returns Failed.
		InitSoundVolume();
		UpdateSoundBankEventDict();
		DontDestroyOnLoad(gameObject);
	}
}
