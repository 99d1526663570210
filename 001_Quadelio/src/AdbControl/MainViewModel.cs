using System.Windows;

namespace AdbControl;

/// <summary>
/// State of the Home tab; changes go through SetProperty for bound views.
/// </summary>
public class MainViewModel : ObservableObject {
	public string AdbVersion {
		get => _adbVersion;
		set => SetProperty(ref _adbVersion, value, nameof(AdbVersion));
	}

	public WsaBasicInfo BasicInfo {
		get => _basicInfo;
		set => SetProperty(ref _basicInfo, value, nameof(BasicInfo));
	}

	public bool IsWsaConnected {
		get => _isWsaConnected;
		set => SetProperty(ref _isWsaConnected, value, nameof(IsWsaConnected));
	}

	public Visibility BackupEndpointVisibility {
		get => _backupEndpointVisibility;
		set => SetProperty(ref _backupEndpointVisibility, value, nameof(BackupEndpointVisibility));
	}

	public bool BackupEndpointIsIdle {
		get => _backupEndpointIsIdle;
		set => SetProperty(ref _backupEndpointIsIdle, value, nameof(BackupEndpointIsIdle));
	}

	private string _adbVersion = string.Empty;
	private WsaBasicInfo _basicInfo;
	private bool _isWsaConnected;
	private Visibility _backupEndpointVisibility = Visibility.Collapsed;
	private bool _backupEndpointIsIdle = true;
}
