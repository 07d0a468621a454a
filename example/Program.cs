// The host's part for the example: loads the plug-in into the Rhino stand-in, runs a script's command lines
// and prints the document's objects. Usage: EvroTra.Example.exe [script.txt] [--png view.png]
using System;
using System.Collections.Generic;
using System.IO;
using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;

namespace EvroTra.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Any argument other than "--png" becomes the script path, and a later one replaces an
            // earlier one. "--png" takes the next argument as the image path, but as the last
            // argument it falls through and is itself taken as the script path.
            string script = null, png = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--png" && i + 1 < args.Length) png = args[++i];
                else script = args[i];
            }

            var lines = new List<string>();
            // Without a script path the lines come from standard input. Lines whose first
            // non-blank character is "#" are skipped, and blank lines are kept.
            using (TextReader reader = script == null ? Console.In : new StreamReader(script))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    if (!line.TrimStart().StartsWith("#")) lines.Add(line);
            }

            RhinoDoc doc = StandInHost.NewDocument();
            StandInHost.LoadPlugIn(typeof(EvroTraPlugIn).Assembly);
            StandInHost.RunScript(lines);

            foreach (var obj in doc.Objects)
            {
                var geometry = obj.Geometry;
                BoundingBox box = geometry.GetBoundingBox(true);
                // Volume is computed only for a solid Brep or a closed Mesh; any other geometry
                // leaves mass null and prints no volume text.
                VolumeMassProperties mass = geometry is Brep brep && brep.IsSolid ? VolumeMassProperties.Compute(brep)
                    : geometry is Mesh mesh && mesh.IsClosed ? VolumeMassProperties.Compute(mesh) : null;
                string volume = mass == null ? string.Empty : string.Format(" volume {0:0.###}", System.Math.Abs(mass.Volume));
                Console.WriteLine("{0} \"{1}\" box {2:0.###},{3:0.###},{4:0.###} to {5:0.###},{6:0.###},{7:0.###}{8}",
                    obj.GetType().Name, obj.Attributes.Name, box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z, volume);
            }

            // The view is captured at 800 by 600 after the listing and before shutdown.
            if (png != null)
                StandInHost.CaptureView(800, 600).Save(png, System.Drawing.Imaging.ImageFormat.Png);

            StandInHost.Shutdown();
            return 0;
        }
    }
}
