// Stand-in for WPF's PresentationFramework, loaded only by the tests under Mono, which has no
// WPF: it holds the one type that Mono must find to read the page classes that Unity builds
// (their ShowOverlay is constrained to UserControl). The program itself runs on the real WPF.
namespace System.Windows.Controls
{
    public class UserControl
    {
    }
}
