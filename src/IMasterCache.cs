/// <summary>
/// Marks a master table held in memory (the *MasterCache classes); MasterCacheManager sets each one's
/// ForceRefresh so that it reloads from the client database on its next access.
/// </summary>
public interface IMasterCache
{
}
