/*
 * Bindable directory path that defaults to a resource value, plus an idle flag that starts true;
 * each setter goes through SetProperty with the property's name.
 */
namespace AdbControl;

public class SettingsModel : ObservableObject {
	public string DirectoryPath {
		get => _directoryPath;
		set => SetProperty(ref _directoryPath, value, nameof(DirectoryPath));
	}

	public bool IsIdleStatus {
		get => _isIdleStatus;
		set => SetProperty(ref _isIdleStatus, value, nameof(IsIdleStatus));
	}

	private string _directoryPath = a.Resources.DefaultDirectoryPath();
	private bool _isIdleStatus = true;
}
