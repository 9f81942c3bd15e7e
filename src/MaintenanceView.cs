/*
 * Maintenance screen view whose button handlers forward to the command passed to Init, while
 * SetDescription fills the serialized label.
 */
using UnityEngine;

public class MaintenanceView : MonoBehaviour {
	[SerializeField] UILabel			descriptionLabel;

	MaintenanceCommand command;
	public MaintenanceView() {}
	/// <summary>
	/// Must run before either click handler, since both call methods on this stored command.
	/// </summary>
	public void Init(MaintenanceCommand command) {
		this.command = command;
	}
	public void OnClickUpdate() {
		command.UpdateCheck();
	}
	public void OnClickOfficialSite() {
		command.GoToOfficialSite();
	}
	public void SetDescription(string description) {
		descriptionLabel.text = description;
	}
}
