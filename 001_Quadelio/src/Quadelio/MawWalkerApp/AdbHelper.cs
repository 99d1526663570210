using AdbControl;

namespace Quadelio.MawWalkerApp;

public static class AdbHelper {
	/// <summary>
	/// Starts the adb server ahead of first use by creating the shared device manager.
	/// </summary>
	public static void AdbServerSetting() {
		_ = AppCatalog.WsaInstance;
	}
}
