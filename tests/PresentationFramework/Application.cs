// Test helper: stands in for WPF's System.Windows.Application, the base class of the program's App (see the project file).
namespace System.Windows
{
    public class Application
    {
    }
}
