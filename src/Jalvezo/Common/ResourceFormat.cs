/*
 * Three distinct resource formats, plus two aliases.
 */
namespace Jalvezo.Common {
	/// <summary>
	/// リソース形式
	/// </summary>
	public enum ResourceFormat {
		Bundle,
		Local,
		Request,
		/// <summary>
		/// AssetBundle and ASSET_BUNDLE alias Bundle, so all three hold 0 and compare equal.
		/// </summary>
		AssetBundle = Bundle,
		ASSET_BUNDLE = Bundle
	}
}
