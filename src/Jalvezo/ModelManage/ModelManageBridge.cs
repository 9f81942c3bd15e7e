using System.Collections.Generic;
using Peldaria;

namespace Jalvezo.ModelManage
{
	/// <summary>
	/// Reads a job's model-manage data (job_model_manage_m) into the paths its model loads from.
	/// </summary>
	public static class ModelManageBridge
	{
		/// <summary>The job's paths for that gender; null when the job has no model data.</summary>
		public static JobModelManagePathInfo GetJobInfo(Gender gender, int jobId)
		{
			var json = JobModelManageMasterCache.Instance.GetJson(jobId, gender);
			if (string.IsNullOrEmpty(json))
				return null;
			var dic = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (dic == null)
				return null;
			return new JobModelManagePathInfo(new ModelInfo(dic));
		}
	}
}
