namespace AdbControl;

public class WsaBasicInfo {
	public string AndroidVersion { get; set; } = string.Empty;

	public string KernelVersion { get; set; } = string.Empty;

	public long TotalMemoryMb { get; set; }
}
