#pragma warning disable

using System.CodeDom.Compiler;

namespace Windows.Win32.UI.Input.KeyboardAndMouse
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum VIRTUAL_KEY : ushort
    {
        VK_SHIFT = 16,
        VK_CONTROL = 17,
        VK_END = 35,
        VK_HOME = 36,
        VK_UP = 38,
        VK_DOWN = 40,
        VK_DELETE = 46,
        VK_A = 65,
        VK_C = 67,
        VK_F5 = 116,
    }
}
