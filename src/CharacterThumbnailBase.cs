/*
 * Base for character thumbnails that draw a character sprite, front and back job sprites, and a
 * job-kind icon. The virtual Init overloads take a person, a Job or a JobMaster, look up the
 * character and job model masters, and converge on the model-master Init. That overload picks male
 * or female job art, loads the three atlases, sets the sprite names and the icon. characterMaster,
 * jobMaster and preRegistration keep the last inputs for subclasses and for the icon step.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public class CharacterThumbnailBase: MonoBehaviour {

	private static readonly string ResourcesPath = "Default/Atlas/";

	private static readonly string CharacterSpriteName = "chara_";

	private static readonly string JobFrontSpriteName = "job_front_";

	private static readonly string JobBackSpriteName = "job_back_";

	private static readonly string AttackerIcon = "com_icon_11";

	private static readonly string WizardIcon = "com_icon_12";

	private static readonly string ShooterIcon = "com_icon_13";

	/// <summary>
	/// Marks a column with no art: Load clears the atlas for it, and a female job column with this
	/// value falls back to the default art.
	/// </summary>
	private static readonly string EmptyThumbnailText = "none";

	/// <summary>
	/// Only when preRegistration is true and the job id equals this value do both job sprite names
	/// get a "_1" suffix.
	/// </summary>
	private static readonly int PreRegistrationJobId = 10021;

	/// <summary>
	/// キャラクター
	/// </summary>
	[SerializeField]
	[ObjectLabel("キャラクター", typeof(UISprite))]
	protected UISprite character;

	/// <summary>
	/// ジョブの前面
	/// </summary>
	[SerializeField]
	[ObjectLabel("ジョブの前面", typeof(UISprite))]
	protected UISprite jobFront;

	/// <summary>
	/// ジョブの背面
	/// </summary>
	[SerializeField]
	[ObjectLabel("ジョブの背面", typeof(UISprite))]
	protected UISprite jobBack;

	[SerializeField]
	[ObjectLabel("ジョブのアイコン", typeof(UISprite))]
	protected UISprite jobIcon;

	protected CharacterMaster characterMaster;

	protected JobMaster jobMaster;

	protected bool preRegistration;

	public void LoadAtlas(string characterAtlasName, string jobFrontAtlasName, string jobBackAtlasName) {
		Load (characterAtlasName, character);
		Load (jobFrontAtlasName, jobFront);
		Load (jobBackAtlasName, jobBack);
	}

	/// <summary>
	/// For example, frontSpriteId "10021_f", jobId 10021 and preRegistration true give
	/// "job_front_10021_f_1"; the same ids without preRegistration give "job_front_10021_f".
	/// </summary>
	public void SetSprite(int characterId, int jobId, string frontSpriteId, string backSpriteId, bool preRegistration) {
		string jobFrontSprite = JobFrontSpriteName + frontSpriteId;
		string jobBackSprite = JobBackSpriteName + backSpriteId;

		if (preRegistration && jobId == PreRegistrationJobId) {
			jobFrontSprite += "_1";
			jobBackSprite += "_1";
		}

		if (character != null) {
			character.spriteName = CharacterSpriteName + characterId.ToString ();
		}

		if (jobFront != null) {
			jobFront.spriteName = jobFrontSprite;
		}

		if(jobBack != null) {
			jobBack.spriteName = jobBackSprite;
		}
	}

	/// <summary>
	/// A kind other than the three handled leaves the icon's sprite unchanged.
	/// </summary>
	public void SetJobKind(JobKind kind) {
		if (jobIcon == null) {
			return;
		}

		switch (kind) {
			case JobKind.attacker:
				jobIcon.spriteName = AttackerIcon;
				break;

			case JobKind.wizard:
				jobIcon.spriteName = WizardIcon;
				break;

			case JobKind.shooter:
				jobIcon.spriteName = ShooterIcon;
				break;
		}
	}

	/// <summary>
	/// isCurrentJob chooses between the current and the initial job; jobMaster is stored first so
	/// the final Init can set the job-kind icon.
	/// </summary>
	protected virtual void Init(PersonCharacter data, bool isCurrentJob = true) {
		characterMaster = data.master;
		preRegistration = data.pre_registration;

		if (isCurrentJob) {
			jobMaster = data.CurrentJob.master;
			Init (data.CharacterModel, data.CurrentJob.JobModel, data.pre_registration);
		}
		else {
			jobMaster = data.InitialJob.master;
			Init (data.CharacterModel, data.InitialJob.JobModel, data.pre_registration);
		}
	}

	/// <summary>
	/// Looks up the character's model by model_id through a connection that is disposed once the
	/// nested Init returns.
	/// </summary>
	protected virtual void Init(CharacterMaster character, Job job, bool preRegistration) {
		characterMaster = character;
		jobMaster = job.master;
		this.preRegistration = preRegistration;

		using (var connection = new CharacterModelMasterConnection()) {
			Init (connection.GetById(characterMaster.model_id), job.JobModel, preRegistration);
		}
	}

	/// <summary>
	/// Looks up both models: the character's by model_id and the job's by the job master's id.
	/// </summary>
	protected virtual void Init(CharacterMaster character, JobMaster job, bool preRegistration) {
		characterMaster = character;
		jobMaster = job;
		this.preRegistration = preRegistration;

		using (var characterConnection = new CharacterModelMasterConnection())
		using (var jobConnection = new JobModelMasterConnection()) {
			Init (characterConnection.GetById(characterMaster.model_id), jobConnection.GetById(jobMaster.id), preRegistration);
		}
	}

	protected void Init(CharacterModelMaster characterModelMaster, JobModelMaster jobModelMaster, bool preRegistration) {
		// Female art is used only for a female character whose job has a female column other than
		// "none". Front and back are decided separately, so a female front with a "none" female
		// back gives female front and default back.
		bool isFemaleFront = (characterModelMaster.gender == Gender.female && !(jobModelMaster.female_thumbnail_front.Equals(EmptyThumbnailText)));
		bool isFemaleBack = (characterModelMaster.gender == Gender.female && !(jobModelMaster.female_thumbnail_back.Equals(EmptyThumbnailText)));

		string jobFrontAtlasName = isFemaleFront ? jobModelMaster.female_thumbnail_front : jobModelMaster.thumbnail_front;
		string jobBackAtlasName = isFemaleBack ? jobModelMaster.female_thumbnail_back : jobModelMaster.thumbnail_back;

		// The sprite id is job_m_id, with "_f" added for female art; for example, 305 gives
		// "305_f".
		string frontSpriteId = isFemaleFront ? jobModelMaster.job_m_id.ToString() + "_f" : jobModelMaster.job_m_id.ToString();
		string backSpriteId = isFemaleBack ? jobModelMaster.job_m_id.ToString() + "_f" : jobModelMaster.job_m_id.ToString();

		LoadAtlas(characterModelMaster.thumbnail, jobFrontAtlasName, jobBackAtlasName);
		SetSprite(characterModelMaster.id, jobModelMaster.job_m_id, frontSpriteId, backSpriteId, preRegistration);

		// The icon is set only when a job master has been stored, by another overload or by an
		// earlier call.
		if (jobMaster != null) {
			SetJobKind(jobMaster.kind);
		}
	}

	/// <summary>
	/// A null target is skipped and "none" clears the target's atlas. An empty name leaves the
	/// atlas unchanged. Otherwise the atlas comes from the ThumbnailAtlasManager cache, or is
	/// loaded and cached on a miss.
	/// </summary>
	private void Load(string atlasName, UISprite setTarget) {
		if (setTarget == null) {
			return;
		}

		if (atlasName.Equals(EmptyThumbnailText)) {
			setTarget.atlas = null;
			return;
		}
		
		if (!string.IsNullOrEmpty(atlasName)) {
			var atlasManager = ThumbnailAtlasManager.Instance;
			UIAtlas atlas = atlasManager.Get(atlasName);

			if (atlas == null) {
				// Loaded from a bundle with OnLevelChange lifetime, then stored in the manager so
				// later thumbnails reuse it.
				GameObject atlasObj = AtlasLoader.Load(ResourceFormat.Bundle, atlasName, Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Atlas, null, null);
				atlas = atlasObj.GetComponent<UIAtlas>();
				atlasManager.Set (atlasName, atlas);
			}
			
			if (atlas != null) {
				setTarget.atlas = atlas;
			}
		}
	}

}
