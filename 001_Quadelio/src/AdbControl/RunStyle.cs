namespace AdbControl;

/// <summary>
/// Kind of a listing entry: Directory for . and .., File and Dir for files and folders, 文件 for
/// anything else (links, devices).
/// </summary>
public enum RunStyle {
	文件,
	Directory,
	File,
	Dir
}
