namespace AdbControl;

/// <summary>
/// The same strings as a.Resources, under the name the AdbControl code uses.
/// </summary>
public class Resources : a.Resources {
}
