/*
 * Collects battle statistics for one quest run in a lazily created singleton and turns them into a
 * score and a result record. Init clears the counters and can reload them from resume data. The
 * event methods then update totals, maxima and counters as play goes on. CalculateScore fills the
 * Score properties that TotalScore sums and CreateResultDetail packages. Release drops the
 * instance so the next access starts fresh.
 */
using Peldaria;
using UnityEngine;

public class QuestScoreManager
{
	private static QuestScoreManager instance;

	private int totalDamaged;

	private int bossTurn;

	private int hpRemainPersent;

	private int useSkills;

	private int manaburstCount;

	private int abnormalStatusCount;

	private int maxPercent;

	/// <summary>
	/// Advanced only by ProgressedWave; once it equals WaveCount, ProgressedTurn also counts boss
	/// turns.
	/// </summary>
	private int currentWave;

	private int areaId;

	private int stageId;

	private DifficultyCode difficulty;

	public static QuestScoreManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestScoreManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Sums the five Score properties as last set by CalculateScore, so call that first or the
	/// total reflects earlier values.
	/// </summary>
	public int TotalScore => ScoreClearTurn + ScoreMaxPanels + ScoreMaxChains + ScoreMaxDamage + ScoreContinue;

	public int TotalTurn { get; private set; }

	public int TotalPanels { get; private set; }

	public int MaxDamage { get; private set; }

	public int MaxPanels { get; private set; }

	public int MaxChains { get; private set; }

	public int WaveCount { get; private set; }

	public int ContinueCount { get; private set; }

	public int ScoreClearTurn { get; private set; }

	public int ScoreMaxPanels { get; private set; }

	public int ScoreMaxChains { get; private set; }

	public int ScoreMaxDamage { get; private set; }

	public int ScoreContinue { get; private set; }

	public void Init(int waveCount, int areaId, int stageId, DifficultyCode difficulty, QuestResumeData resumeData = null)
	{
		// Clear runs first so counters from a previous run do not carry over; resumeData then
		// overwrites them with saved progress.
		Clear();
		this.areaId = areaId;
		this.stageId = stageId;
		this.difficulty = difficulty;
		WaveCount = waveCount;
		if (resumeData != null)
		{
			TotalTurn = resumeData.Result.total_turn;
			TotalPanels = resumeData.Result.total_panel;
			totalDamaged = resumeData.Result.total_damaged;
			bossTurn = resumeData.Result.boss_turn;
			MaxDamage = resumeData.Result.max_damage;
			hpRemainPersent = resumeData.Result.hp_remain_persent;
			MaxPanels = resumeData.Result.max_panels;
			MaxChains = resumeData.Result.max_chains;
			useSkills = resumeData.Result.use_skills;
			manaburstCount = resumeData.Result.fever_count;
			abnormalStatusCount = resumeData.Result.effected_count;
			ContinueCount = resumeData.ContinueCount;
		}
	}

	public void Clear()
	{
		TotalTurn = 0;
		bossTurn = 0;
		MaxDamage = 0;
		hpRemainPersent = 0;
		MaxPanels = 0;
		MaxChains = 0;
		useSkills = 0;
		manaburstCount = 0;
		abnormalStatusCount = 0;
		maxPercent = 0;
		totalDamaged = 0;
		currentWave = 0;
		WaveCount = 0;
		TotalPanels = 0;
		ContinueCount = 0;
		ScoreClearTurn = 0;
		ScoreContinue = 0;
	}

	public static void Release()
	{
		instance = null;
	}

	public QuestResultDetail CreateResultDetail()
	{
		return new QuestResultDetail(TotalScore, TotalTurn, TotalPanels, totalDamaged, bossTurn, MaxDamage, hpRemainPersent, MaxPanels, MaxChains, useSkills, manaburstCount, abnormalStatusCount, maxPercent);
	}

	public void CalculateScore()
	{
		QuestConstantManager instance = QuestConstantManager.Instance;
		// Each turn past the stage's target_turn subtracts ScoreSubClearTurn from the base,
		// floored at zero. For example, base 1000, target 10, sub 20 and 15 turns give 1000 - 5*20
		// = 900, while 8 turns give the full 1000.
		ScoreClearTurn = Mathf.Max(0, instance.ScoreClearTurnBase - Mathf.Max(0, TotalTurn - instance.StageConst.target_turn) * instance.ScoreSubClearTurn);
		ScoreMaxPanels = MaxPanels * instance.ScoreMaxMana;
		ScoreMaxChains = MaxChains * instance.ScoreMaxChain;
		ScoreMaxDamage = MaxDamage;
		// Same floored deduction per continue; with base 500 and sub 100, six continues give 0
		// rather than -100.
		ScoreContinue = Mathf.Max(0, instance.ScoreContinueBase - ContinueCount * instance.ScoreSubContinue);
	}

	public void ProgressedWave()
	{
		currentWave++;
	}

	public void ProgressedTurn()
	{
		TotalTurn++;
		// With WaveCount 3, turns count as boss turns only after ProgressedWave has been called
		// three times.
		if (currentWave == WaveCount)
		{
			bossTurn++;
		}
	}

	public void CharacterAttackDamage(int damage)
	{
		MaxDamage = Mathf.Max(damage, MaxDamage);
	}

	public void PlayerDamage(int damage)
	{
		totalDamaged += damage;
	}

	public void HpRemain(int remain)
	{
		// Overwrites rather than accumulates, so only the last reported value is kept.
		hpRemainPersent = remain;
	}

	public void OperationStatus(int panelCount, int chainConut)
	{
		// Panel and chain counts keep the best single operation, while TotalPanels accumulates
		// every operation.
		MaxPanels = Mathf.Max(panelCount, MaxPanels);
		MaxChains = Mathf.Max(chainConut, MaxChains);
		TotalPanels += panelCount;
	}

	public void RegisterPercent(float percent)
	{
		// Scales to hundredths and truncates, so 0.456 becomes 45; only a larger value replaces
		// the stored maximum.
		int num = (int)(percent * 100f);
		maxPercent = ((num > maxPercent) ? num : maxPercent);
	}

	public void UseSkill()
	{
		useSkills++;
	}

	public void InvokeManaburst()
	{
		manaburstCount++;
	}

	public void TakeAbnormalStatus()
	{
		abnormalStatusCount++;
	}

	public void Continued()
	{
		ContinueCount++;
	}
}
