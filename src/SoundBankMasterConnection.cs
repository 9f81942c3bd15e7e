/*
 * Queries sound bank master rows by path, platform and download type. Each filter is built as a
 * condition string for the base Load.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class SoundBankMasterConnection : MasterConnection<SoundBankMaster>
{
	public SoundBankMasterConnection() : base()
	{
	}

	private static string EscapeQuotes(string value)
	{
		// Doubles each double quote so the value stays inside its double-quoted literal; a"b
		// becomes a""b.
		return value == null ? null : value.Replace("\"", "\"\"");
	}

	public SoundBankMaster GetByPath(string path, PlatformType type)
	{
		// Returns the first match for the path on that platform, or null when none matches.
		return this.Load("path = \"" + EscapeQuotes(path) + "\" AND platform = " + (int)type).FirstOrDefault(master => true);
	}

	public IEnumerable<SoundBankMaster> GetByPlatformType(PlatformType type)
	{
		return this.Load("platform = " + (int)type);
	}

    public IEnumerable<SoundBankMaster> GetByDownloadType(DownloadType downloadType, PlatformType platformType)
	{
		return this.Load("platform = " + (int)platformType + " AND download_type = " + (int)downloadType);
	}

	public IEnumerable<SoundBankMaster> GetNotAdditionalOrStageDepended(PlatformType platformType)
	{
        // Keeps the platform's banks whose download type is neither additional nor stage_depended.
        return this.Load("platform = " + (int)platformType + " AND download_type != " + (int)DownloadType.additional + " AND download_type != " + (int)DownloadType.stage_depended);
	}

	public IEnumerable<SoundBankMaster> GetScenarioBank(PlatformType platformType, int areaId)
	{
		// D2 pads the area id to two digits, so 3 gives CHAPTER_03_%. The platform is filtered in
		// memory after Load, not in the condition.
		string like = string.Format ("path LIKE 'CHAPTER_{0:D2}_%'", areaId);
		return this.Load(like).Where (master => master.platform == platformType);
	}
}
