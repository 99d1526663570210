/*
 * Exposes a single bindable idle flag, which is true until something sets it otherwise.
 */
namespace AdbControl;

public class StatusViewModel : ObservableObject {
	public bool IsIdleStatus {
		get => _isIdleStatus;
		set => SetProperty(ref _isIdleStatus, value, nameof(IsIdleStatus));
	}

	private bool _isIdleStatus = true;
}
