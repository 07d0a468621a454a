using System;
using System.IO;
using Rhino;
using Rhino.Runtime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvroTra.Tests
{
    /// <summary>
    /// Starts the plug-in once in the Rhino stand-in, as the example does, and runs script lines through it.
    /// </summary>
    public static class TestHost
    {
        private static bool _loaded;

        /// <summary>A fresh document with the plug-in loaded (Kernel.Init has run once).</summary>
        public static RhinoDoc NewDocument()
        {
            var doc = StandInHost.NewDocument();
            if (!_loaded)
            {
                StandInHost.LoadPlugIn(typeof(EvroTraPlugIn).Assembly);
                _loaded = true;
            }
            return doc;
        }

        /// <summary>The active view as a user sees it (its objects and what the display handlers draw), as PNG text.</summary>
        public static string View()
        {
            using (var bitmap = StandInHost.CaptureView(200, 150))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>Runs script lines as a user types them; returns what the stand-in wrote to the command line.</summary>
        public static string Run(params string[] lines)
        {
            var output = new StringWriter();
            var old = Console.Out;
            Console.SetOut(output);
            try
            {
                StandInHost.RunScript(lines);
            }
            finally
            {
                Console.SetOut(old);
            }
            return output.ToString();
        }
    }
}
