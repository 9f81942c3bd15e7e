/*
 * Two integer error code constants, starting at 0x8000 and one apart.
 */
namespace Jalvezo.Common {
	public static class PhotonErrorCode {
		public const int UnrelaseQuest = 0x8000;
		public const int ClosedSpecialStage = 0x8001;
	}
}
