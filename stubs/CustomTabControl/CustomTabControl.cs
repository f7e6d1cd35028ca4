// Stand-in for an outside WinForms control, CustomTabControl, that the main window declares:
// a plain TabControl with nothing more.
namespace System.Windows.Forms
{
    public class CustomTabControl : TabControl
    {
    }
}
