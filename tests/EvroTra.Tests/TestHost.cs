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
