// RhinoCommon stand-in: the few of the host's own commands that scripts need (_Line, _Polyline, _Circle, _InterpCrv,
// _Box, _Sphere, _SelAll, _SelNone, _SelLast), plain, each taking its answers in the order the host prompts for them.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;

namespace Rhino.Commands
{
  internal sealed class BuiltInCommand : Command
  {
    readonly string m_name;
    readonly Func<RhinoDoc, Result> m_run;

    BuiltInCommand(string name, Func<RhinoDoc, Result> run)
    {
      m_name = name;
      m_run = run;
    }

    public override string EnglishName => m_name;

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      var rc = m_run(doc);
      doc.Views.Redraw();
      return rc;
    }

    static readonly Dictionary<string, BuiltInCommand> s_builtIn = new[]
    {
      new BuiltInCommand("Line", Line),
      new BuiltInCommand("Polyline", doc => Points(doc, "Polyline", true)),
      new BuiltInCommand("InterpCrv", doc => Points(doc, "InterpCrv", false)),
      new BuiltInCommand("Circle", Circle),
      new BuiltInCommand("Box", Box),
      new BuiltInCommand("Sphere", Sphere),
      new BuiltInCommand("SelAll", SelAll),
      new BuiltInCommand("SelNone", doc => { doc.Objects.UnselectAll(); return Result.Success; }),
      new BuiltInCommand("SelLast", SelLast),
    }.ToDictionary(c => c.EnglishName, StringComparer.OrdinalIgnoreCase);

    internal static new Command Find(string name) =>
      name != null && s_builtIn.TryGetValue(name, out var command) ? command : null;

    // the objects that the last command which added objects added (for _SelLast)
    internal static List<Guid> LastAdded = new List<Guid>();

    static Result GetPoint(string prompt, Point3d basePoint, bool acceptNothing, out Point3d point)
    {
      var gp = new GetPoint();
      gp.SetCommandPrompt(prompt);
      gp.AcceptNothing(acceptNothing);
      if (basePoint.IsValid)
      {
        gp.SetBasePoint(basePoint, true);
        gp.DrawLineFromPoint(basePoint, true);
      }
      var rc = gp.Get();
      point = rc == GetResult.Point ? gp.Point() : Point3d.Unset;
      return rc == GetResult.Point ? Result.Success : GetBaseClass.ToCommandResult(rc);
    }

    // a length typed as a number or given as a point (its distance from basePoint)
    static Result GetLength(string prompt, Point3d basePoint, out double length)
    {
      length = 0;
      var gp = new GetPoint();
      gp.SetCommandPrompt(prompt);
      gp.AcceptNumber(true, false);
      gp.SetBasePoint(basePoint, true);
      gp.DrawLineFromPoint(basePoint, true);
      var rc = gp.Get();
      if (rc == GetResult.Number)
        length = gp.Number();
      else if (rc == GetResult.Point)
        length = basePoint.DistanceTo(gp.Point());
      else
        return GetBaseClass.ToCommandResult(rc);
      return Result.Success;
    }

    static Result Line(RhinoDoc doc)
    {
      var rc = GetPoint("Start of line", Point3d.Unset, false, out var start);
      if (rc != Result.Success)
        return rc;
      rc = GetPoint("End of line", start, false, out var end);
      if (rc != Result.Success)
        return rc;
      doc.Objects.AddLine(new Line(start, end));
      return Result.Success;
    }

    static Result Points(RhinoDoc doc, string name, bool polyline)
    {
      var points = new List<Point3d>();
      var rc = GetPoint(polyline ? "Start of polyline" : "Start of curve", Point3d.Unset, false, out var first);
      if (rc != Result.Success)
        return rc;
      points.Add(first);
      while (true)
      {
        rc = GetPoint(polyline ? "Next point of polyline. Press Enter when done" : "Next point. Press Enter when done", points[points.Count - 1], true, out var next);
        if (rc == Result.Nothing)
          break;
        if (rc != Result.Success)
          return rc;
        points.Add(next);
      }
      if (points.Count < 2)
        return Result.Nothing;
      if (polyline)
        doc.Objects.AddCurve(new PolylineCurve(points));
      else
        doc.Objects.AddCurve(Curve.CreateInterpolatedCurve(points, 3));
      return Result.Success;
    }

    static Result Circle(RhinoDoc doc)
    {
      var rc = GetPoint("Center of circle", Point3d.Unset, false, out var center);
      if (rc != Result.Success)
        return rc;
      rc = GetLength("Radius", center, out double radius);
      if (rc != Result.Success)
        return rc;
      if (radius <= 0)
        return Result.Failure;
      var circle = new Circle(center, radius);
      doc.Objects.AddCurve(new ArcCurve(circle));
      return Result.Success;
    }

    static Result Box(RhinoDoc doc)
    {
      var rc = GetPoint("First corner of base", Point3d.Unset, false, out var corner1);
      if (rc != Result.Success)
        return rc;
      rc = GetPoint("Other corner of base", corner1, false, out var corner2);
      if (rc != Result.Success)
        return rc;
      var gp = new GetPoint();
      gp.SetCommandPrompt("Height");
      gp.AcceptNumber(true, false);
      var grc = gp.Get();
      double height;
      if (grc == GetResult.Number)
        height = gp.Number();
      else if (grc == GetResult.Point)
        height = gp.Point().Z - corner1.Z;
      else
        return GetBaseClass.ToCommandResult(grc);
      double z0 = corner1.Z, z1 = corner1.Z + height;
      var min = new Point3d(Math.Min(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y), Math.Min(z0, z1));
      var max = new Point3d(Math.Max(corner1.X, corner2.X), Math.Max(corner1.Y, corner2.Y), Math.Max(z0, z1));
      if (max.X - min.X <= 0 || max.Y - min.Y <= 0 || max.Z - min.Z <= 0)
        return Result.Failure;
      var brep = Brep.CreateFromBox(new Box(new BoundingBox(min, max)));
      if (brep == null)
        return Result.Failure;
      doc.Objects.AddBrep(brep);
      return Result.Success;
    }

    static Result Sphere(RhinoDoc doc)
    {
      var rc = GetPoint("Center of sphere", Point3d.Unset, false, out var center);
      if (rc != Result.Success)
        return rc;
      rc = GetLength("Radius", center, out double radius);
      if (rc != Result.Success)
        return rc;
      if (radius <= 0)
        return Result.Failure;
      doc.Objects.AddBrep(new Sphere(center, radius).ToBrep());
      return Result.Success;
    }

    static Result SelAll(RhinoDoc doc)
    {
      foreach (var obj in Display.DisplayPipeline.VisibleObjects(doc))
        doc.Objects.Select(obj.Id);
      return Result.Success;
    }

    static Result SelLast(RhinoDoc doc)
    {
      doc.Objects.UnselectAll();
      foreach (var id in LastAdded)
        doc.Objects.Select(id);
      return LastAdded.Count > 0 ? Result.Success : Result.Nothing;
    }
  }
}
