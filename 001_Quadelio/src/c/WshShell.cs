using System.Runtime.InteropServices;

namespace c
{
    /// <summary>
    /// COM interface of WScript.Shell (Windows only), called through IDispatch.
    /// </summary>
    [ComImport, Guid("F935DC21-1CF0-11D0-ADB9-00C04FD58A0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WshShell
    {
        /// <summary>
        /// A shortcut object (AdbControl.IShortcut) for the .lnk path, loaded when the file exists.
        /// </summary>
        [DispId(1002)]
        object CreateShortcut(string pathLink);
    }
}
