/*
 * Shop codes: medal is 1, coin is 2.
 */
namespace Peldaria
{
	public enum ShopType
	{
		medal = 1,
		coin = 2
	}
}
