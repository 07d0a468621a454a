// RhinoCommon stand-in: Rhino.RhinoApp.Wait, which lets the message loop run while a command waits for work in the background.
using System.Threading;
using System.Windows.Forms;

namespace Rhino
{
  public static partial class RhinoApp
  {
    public static void Wait()
    {
      Application.DoEvents();
      Thread.Sleep(1);
    }
  }
}
