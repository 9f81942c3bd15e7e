namespace Daughters
{
	/// <summary>
	/// The group a loaded resource belongs to: the screen or kind of asset that asked for it.
	/// </summary>
	public enum CategoryEnum
	{
		None,
		Default,
		General,
		Atlas,
		Texture,
		Download,
		Gacha,
		Party,
		Profile,
		CharacterDetail,
		JobTree,
		Quest,
		QuestDeparture,
		QuestMap,
		SpecialEvolution,
	}

	/// <summary>
	/// How long a loaded resource stays cached in ResourceManager, shortest first. Immediate is
	/// released by KillByLifetime(Immediate) (after each load step); Short and OnLevelChange are
	/// released when a level is loaded; Medium outlives level loads and is released only by
	/// KillByLifetime. A resource requested twice keeps the longer lifetime.
	/// </summary>
	public enum LifeTimeEnum
	{
		Immediate,
		Short,
		OnLevelChange,
		Medium,
	}

	/// <summary>
	/// Order of queued load requests. Synchronous requests complete inside the call; the others
	/// are queued and completed in ResourceManager's frame update, lower values first.
	/// </summary>
	public enum PriorityEnum
	{
		Synchronous,
		Highest,
		High,
		MyMotion,
		Asynchronous,
	}

	public static class Constants
	{
		/// <summary>
		/// Joins an asset bundle name and the asset's name inside it ("bundle-path format", see
		/// Jalvezo.Common.BundlePathTool).
		/// </summary>
		public static readonly string separatorAssetBundle = "::";
	}
}
