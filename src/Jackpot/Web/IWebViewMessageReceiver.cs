/*
 * Callbacks for a web view's load start, success and failure, and for its incoming string
 * messages.
 */
namespace Jackpot.Web {
	public interface IWebViewMessageReceiver {
		string ReceiverName { get; }
		void HandleStartLoad(string url);
		void HandleSuccessLoad(string url);
		void HandleFailureLoad(string url);
		void HandleReceiveMessage(string parameters);
	}
}
