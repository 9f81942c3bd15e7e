using System.Collections.Generic;
using Jackpot;
using Jalvezo.Common;
using Peldaria;
using UnityEngine;

/// <summary>
/// Shows the shared error popup for a failed API call. Requests report their failure by assigning
/// ViewModel.ApiError.Value; maintenance goes to the maintenance screen, a transport failure asks
/// whether to send the request again, any other error goes back to the title showing its code.
/// </summary>
public class ApiErrorHandler : MonoBehaviour
{
	private static ApiErrorHandler instance;

	public static ApiErrorHandler Instance
	{
		get {
			if (instance == null) {
				var obj = new GameObject("ApiErrorHandler");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<ApiErrorHandler>();
			}
			return instance;
		}
	}

	public ApiErrorViewModel ViewModel
	{
		get {
			if (viewModel == null) {
				viewModel = new ApiErrorViewModel();
				viewModel.ApiError.Bind(OnApiError);
			}
			return viewModel;
		}
	}

	private ApiErrorViewModel viewModel;

	private void OnApiError(object sender, PropertyChangedEventArgs<ApiErrorMessage> e)
	{
		ApiErrorMessage message = e.NewValue;
		if (message == null) {
			return;
		}
		LoadingView.Instance.Close();

		if (message.IsWwwError) {
			SystemPopup.Instance.Open(
				Localizer.Translate(DictionaryKeys.Common.ErrorConfirmRetryConnection),
				new PopupButton(DictionaryKeys.Common.No, () => {
					SystemPopup.Instance.Close();
					SceneManager.GoBackTitle();
				}),
				new PopupButton(DictionaryKeys.Common.Yes, () => {
					SystemPopup.Instance.Close();
					if (message.Request != null) {
						LoadingView.Instance.Open();
						message.Request.Send();
					}
				}));
			return;
		}

		switch (message.ErrorCode) {
		case ErrorCode.MAINTENANCE:
			SceneManager.ForceLoad(SceneName.Maintenance, MaintenanceSceneController.CreateParams(GetText(message.Data, "description")));
			break;
		case ErrorCode.FORCE_UPDATE:
			SystemPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Common.ErrorPromptUpdateVersion), null, () => SceneManager.GoBackTitle());
			break;
		default:
			SceneManager.GoBackTitle((int)message.ErrorCode);
			break;
		}
	}

	private static string GetText(Dictionary<string, object> data, string key)
	{
		object value;
		if (data != null && data.TryGetValue(key, out value) && value != null) {
			return value.ToString();
		}
		return null;
	}
}
