/*
 * Read-only title, description and rarity for anything shown as a thumbnail.
 */
namespace Peldaria
{
	public interface IThumbnail
	{
		string Title { get; }
		string ThumbDescription { get; }
		int Rarity { get; }
	}
}
