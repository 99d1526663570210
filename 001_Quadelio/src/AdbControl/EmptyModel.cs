/*
 * Type with no members, which MainWindow uses as its shared data context.
 */
namespace AdbControl;

public class EmptyModel {
}
