using Jalvezo.Utils;

namespace Jalvezo.Common
{
	/// <summary>
	/// Path of a quest stage's ground model (quest stage model master), as a local load path or in
	/// bundle-path format.
	/// </summary>
	public static class StageFileSystem
	{
		private static readonly string stageSubPrefix = "Default/3D/Stages";

		/// <summary>
		/// Null when the master has no such stage.
		/// </summary>
		public static string GetPrefabPath(ResourceFormat format, int areaId, int questStageId)
		{
			Peldaria.QuestStageModelMaster master;
			using (var db = new QuestStageModelMasterConnection())
			{
				master = db.GetByIds(areaId, questStageId);
			}
			if (master == null)
			{
				return null;
			}
			var path = File.CombinePaths(stageSubPrefix, master.ground_model);
			return format == ResourceFormat.Bundle ? BundlePathTool.GetPrefabBundlePathFormat(path) : path;
		}
	}
}
