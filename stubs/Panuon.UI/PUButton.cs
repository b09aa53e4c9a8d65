/*
 * Stand-in for the Panuon.UI control library, which no package registry here serves: PUButton, the
 * only control the program uses from it, is a plain WPF Button.
 */
using System.Windows.Controls;

namespace Panuon.UI
{
    public class PUButton : Button
    {
    }
}
