using System.Runtime.InteropServices;

namespace AdbControl;

/// <summary>
/// COM interface of a WScript.Shell shortcut (Windows only), called through IDispatch.
/// </summary>
[ComImport, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface IShortcut {
	[DispId(1000)]
	string Arguments { get; set; }

	[DispId(1003)]
	string IconLocation { get; set; }

	[DispId(1005)]
	string TargetPath { get; set; }

	[DispId(2001)]
	void Save();
}
