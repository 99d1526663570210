namespace AdbControl;

public class AppItem {
	public string PackageName { get; set; } = string.Empty;

	public string Label { get; set; } = string.Empty;

	public string Version { get; set; } = string.Empty;

	public bool IsRunning { get; set; }
}
