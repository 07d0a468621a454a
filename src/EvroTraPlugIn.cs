namespace EvroTra
{
    using Rhino.PlugIns;

    /// <summary>
    /// The plug-in: Rhino loads it, and it starts and stops the Kernel.
    /// </summary>
    public class EvroTraPlugIn : PlugIn
    {
        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            Kernel.Init();
            return LoadReturnCode.Success;
        }

        protected override void OnShutdown()
        {
            Kernel.Dispose();
        }
    }
}
