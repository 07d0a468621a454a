/*
 * Builds a swept solid channel and a row of gem meshes along a curve taken from the active Rhino
 * document. A closed cross-section is drawn in world XY from ChannelParameters, either from a
 * profile curve with V-shaped notches or as a plain box outline. UpdateGeometry places that
 * section on frames along the trimmed rail and sweeps it into BrepGeometryChannel. A second sweep,
 * of a short line from the same section, gives a ribbon surface whose frames place each gem
 * transform. Open rails may also get two end caps, which GetChannelBrep unions with the body. On
 * their normal path, the public setters for the rail, orient object, parameters, gem template and
 * gem size finish by calling UpdateGeometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
  public class Channel
  {
    #region Variables

    /// <summary>
    /// Document id of the rail object; duplicates set it to Guid.Empty so they no longer point at
    /// that object.
    /// </summary>
    private System.Guid m_RailId;
    private System.Guid m_OrientObjectId;
    private Curve m_RailCurveOriginal;
    private Mesh m_MeshToOrientOn;
    private GemTemplate m_GemTemplate;
    private ChannelParameters m_Parameters;
    /// <summary>
    /// Line in section coordinates, set by CreateChannelSection; it is placed on the same frames as
    /// the section and swept to give the ribbon that gem frames are read from.
    /// </summary>
    private Curve m_RailCurve;
    /// <summary>
    /// Closed section outline in world XY, with X across the channel width and Y along its height.
    /// </summary>
    private Curve m_ChannelSection;
    private Brep m_ChannelBrep;
    /// <summary>
    /// Two slots: index 0 holds the cap at the rail start and index 1 the cap at the rail end;
    /// either may be null.
    /// </summary>
    private Brep[] m_Caps;
    private Gem m_Gem;
    private GemSize m_GemsSize;
    /// <summary>
    /// Parallel to GemTransforms: the mesh at index i is the base gem mesh moved by the transform
    /// at index i.
    /// </summary>
    private List<Mesh> m_GemsToDraw;
    private List<Transform> m_GemTransforms;
    private double m_GemDistance;

    #endregion

    #region Methods

    public Channel(System.Guid railID)
    {
      // If the id finds nothing, or finds something that is not a curve, the constructor returns
      // before parameters and lists exist, so they stay null.
      RhinoObject rail_object = Rhino.RhinoDoc.ActiveDoc.Objects.Find(railID);
      if (rail_object == null)
      {
        return;
      }

      if (!(rail_object.Geometry is Curve))
      {
        return;
      }

      m_Parameters = new ChannelParameters();
      m_RailCurveOriginal = rail_object.Geometry as Curve;
      m_RailId = railID;
      // The trim interval starts as the whole rail domain.
      m_Parameters.Interval = new Interval(m_RailCurveOriginal.Domain);

      GemsToDraw = new List<Mesh>();
      GemTransforms = new List<Transform>();

      // Template index 1 is taken, so with fewer than two templates no gem exists and no geometry
      // is built yet.
      if(Kernel.LibraryGemTemplates.GemTemplateList.Count<2)
        return;

      m_GemTemplate = Kernel.LibraryGemTemplates.GemTemplateList[1];
      m_Gem = new Gem(m_GemTemplate);
      GemSize gem_size;
      bool rs = m_GemTemplate.GetDefaultSizes(out gem_size);
      // Ratio of channel width to the default Y girdle, e.g. width 1 over a YGirdle of 2 gives
      // 0.5, which SetSize receives.
      double axis_size = m_Parameters.Width / gem_size.YGirdle;
      bool s = gem_size.SetSize(axis_size);
      m_GemsSize = gem_size;
      bool sg = m_Gem.SetSizes(GemsSize);

      UpdateGeometry();
    }

    public System.Guid ObjectToOrientID
    {
      get { return m_OrientObjectId; }
      // An id that finds nothing clears the orient mesh but still stores the id, and any geometry
      // other than a mesh or Brep also clears it. Either way the channel is rebuilt.
      set
      {
        Mesh m = new Mesh();
        RhinoObject rhobj = Rhino.RhinoDoc.ActiveDoc.Objects.Find(value);
        if (rhobj == null)
        {
          m_MeshToOrientOn = null;
          m_OrientObjectId = value;
          UpdateGeometry();
          return;
        }

        GeometryBase geo = rhobj.Geometry;
        if (geo is Mesh)
        {
          m.Append(geo as Mesh);

          m_MeshToOrientOn = m;
        }
        else if (geo is Brep)
        {
          // The resulting meshes are appended into one mesh for closest-point queries; if
          // CreateFromBrep returns null, an empty mesh is stored rather than null.
          Mesh[] meshes = Mesh.CreateFromBrep(geo as Brep);
          if (meshes != null && meshes.Length > 0)
          {
            foreach (Mesh q in meshes)
            {
              m.Append(q);
            }
          }

          m_MeshToOrientOn = m;
        }
        else
        {
          m_MeshToOrientOn = null;
        }

        m_OrientObjectId = value;
        UpdateGeometry();
      }
    }


    public Curve RailCurve
    {
        // Trims the unmodified rail to the current interval anew on each read.
        get { return m_RailCurveOriginal.Trim(m_Parameters.Interval); }
    }

    public Mesh MeshToOrient
    {
        get { return m_MeshToOrientOn; }
    }

    public ChannelParameters Parameters
    {
        get { return m_Parameters; }
        set {
            // Ignored while m_Parameters is null, as after a constructor that found no curve.
            if (m_Parameters != null)
            {
                bool update = false;
                // A change in any section dimension or the profile forces the section to be
                // rebuilt. Changes only to fields such as GemElements, Interval or
                // ChannelCapDistance rebuild the body with the old section.
                if (Math.Abs(m_Parameters.Height - value.Height) > double.Epsilon)
                {
                    update = true;
                }
                else if (Math.Abs(m_Parameters.Width - value.Width) > double.Epsilon)
                {
                    update = true;
                }
                else if (Math.Abs(m_Parameters.WallCutterHeigth - value.WallCutterHeigth) > double.Epsilon)
                {
                    update = true;
                }
                else if (Math.Abs(m_Parameters.WallCutterWidth - value.WallCutterWidth) > double.Epsilon)
                {
                    update = true;
                }
                else if (Math.Abs(m_Parameters.WallCutterPosition - value.WallCutterPosition) > double.Epsilon)
                {
                    update = true;
                }
                else if (Math.Abs(m_Parameters.WallThickness - value.WallThickness) > double.Epsilon)
                {
                    update = true;
                }
                else if (Math.Abs(m_Parameters.GroundThickness - value.GroundThickness) > double.Epsilon)
                {
                    update = true;
                }
                else if (m_Parameters.Profile != value.Profile)
                {
                    update = true;
                }
                // Toggling FlipGems changes which girdle lies across the channel, so the incoming
                // Width is shifted by the girdle difference. For example, XGirdle 2 and YGirdle 3
                // with the flag turned on give rsc = 2 - 3 = -1, so Width 4 becomes 3; turning it
                // off adds the 1 back.
                if (m_Parameters.FlipGems != value.FlipGems)
                {
                    double rsc = 0;
                    if (m_Parameters.FlipGems)
                    {
                        rsc = m_GemsSize.YGirdle - m_GemsSize.XGirdle;
                    }
                    else
                    {
                        rsc = m_GemsSize.XGirdle - m_GemsSize.YGirdle;
                    }

                    value.Width += rsc;

                    update = true;
                }

                // The caller's object itself is stored, so the Width shift above is visible
                // through it.
                m_Parameters = value;
                if (update) CreateChannelSection();
                // Geometry is rebuilt even when no field differs.
                UpdateGeometry();
            }
        }
    }

    public List<Mesh> GemsToDraw
    {
      get { return m_GemsToDraw; }
      private set { m_GemsToDraw = value; }
    }

    public List<Transform> GemTransforms
    {
      get { return m_GemTransforms; }
      private set { m_GemTransforms = value; }
    }

    public List<Gem> Gems
    {
      // Built anew on every read by moving a copy of the base gem plane through each stored
      // transform. The list is not kept by the channel, and the getter needs m_Gem to be set.
      get
      {
        List<Gem> gems = new List<Gem>();
        Plane current_plane = m_Gem.Plane;
        foreach (Transform t in GemTransforms)
        {
          Plane gem_trans_plane = new Plane(current_plane);
          bool q = gem_trans_plane.Transform(t);
          Gem gem = new Gem(gem_trans_plane, m_GemTemplate, GemsSize);
          gems.Add(gem);
        }
        return gems;
      }
    }

    public System.Guid RailID
    {
        get { return m_RailId; }
        set {
          // Keeps a duplicate of the found curve. The current trim interval survives only when the
          // new curve is open and has the same domain; otherwise it is reset to the full domain.
          RhinoObject rail_object = Rhino.RhinoDoc.ActiveDoc.Objects.Find(value);
          if (rail_object == null)
          {
            return;
          }

          if (!(rail_object.Geometry is Curve))
          {
            return;
          }

          Curve curve = (rail_object.Geometry as Curve);
          
          bool domain_changed = m_RailCurveOriginal == null || !m_RailCurveOriginal.Domain.Equals(curve.Domain);
          m_RailCurveOriginal = curve.DuplicateCurve();
          m_RailId = value;

          if (curve.IsClosed || domain_changed)
          {
            // This goes through the Parameters getter, so the setter's comparisons do not run; the
            // rebuild below picks up the new interval.
            Parameters.Interval = m_RailCurveOriginal.Domain;
          }

           UpdateGeometry();
        }
    }

    public GemTemplate GemTemplate
    {
      get { return m_GemTemplate; }
      // Resizes the gem from the channel width as the constructor does. Assigning GemsSize runs
      // that setter, which rebuilds the section and geometry, and UpdateGeometry then runs once
      // more.
      set {
        m_GemTemplate = value;
        m_Gem.GemTemplate = value;

        GemSize gem_size;
        bool rs = value.GetDefaultSizes(out gem_size);
        double axis_size = m_Parameters.Width / gem_size.YGirdle;
        bool s = gem_size.SetSize(axis_size);
        GemsSize = gem_size;
        bool sg = m_Gem.SetSizes(GemsSize);

        UpdateGeometry();
      }
    }

    public Brep BrepGeometryChannel
    {
      get { return m_ChannelBrep; }
      private set { m_ChannelBrep = value; }
    }

    public Brep[] ChannelCaps
    {
      get { return m_Caps; }
      private set { m_Caps = value; }
    }

    public Brep GetChannelBrep()
    {
      // Builds the body on demand, then returns it unioned with both caps when they exist.
      if (BrepGeometryChannel == null)
      {
        UpdateGeometry();
      }

      // Because && binds tighter than ||, this returns the bare body when the cap array or its
      // first cap is missing, or when only the second cap is missing and a body exists.
      if (ChannelCaps == null || ChannelCaps[0] == null || ChannelCaps[1] == null && BrepGeometryChannel != null)
      {
        return BrepGeometryChannel;
      }

      // Reached with the first cap present; this yields null whenever the body or the second cap
      // is absent.
      if (BrepGeometryChannel == null || ChannelCaps == null || ChannelCaps[0] == null || ChannelCaps[1] == null)
      {
        return null;
      }

      Brep[] rel = new Brep[3] { BrepGeometryChannel, ChannelCaps[0], ChannelCaps[1] };
      // The union is used only when it produces exactly one Brep; otherwise the uncapped body is
      // returned.
      Brep[] mas = Brep.CreateBooleanUnion(rel.ToList(), Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

      if (mas != null && mas.Length == 1)
      {
        return mas[0];
      }


      return BrepGeometryChannel;
    }

    public GemSize GemsSize
    {
      get { return m_GemsSize; }
      set { m_GemsSize = value;
      // Pushes the size to the base gem, then redraws the section and the whole channel, since the
      // gem size can affect spacing and placement.
      bool s = m_Gem.SetSizes(m_GemsSize);
      CreateChannelSection();
      UpdateGeometry();
      }
    }

    public double DistanceBetweenGems
    {
      get { return m_GemDistance; }
      private set { m_GemDistance = value; }
    }


    public Channel Duplicate()
    {
      // The constructor re-reads the rail from the document and runs a full build, after which the
      // rail id is cleared. The body, caps, orient mesh and template are the same instances as in
      // this channel. GemsToDraw keeps the meshes the constructor built, not this channel's.
      Channel c = new Channel(m_RailId);
      c.m_RailId = System.Guid.Empty;
      c.m_Gem = m_Gem.Duplicate();
      c.m_OrientObjectId = m_OrientObjectId;
      c.m_Parameters = m_Parameters.Duplicate();
      c.m_RailCurve = m_RailCurve.DuplicateCurve();
      c.m_ChannelSection = m_ChannelSection.DuplicateCurve();
      c.m_GemTemplate = m_GemTemplate;
      c.m_GemsSize = m_GemsSize.Duplicate();
      c.m_MeshToOrientOn = m_MeshToOrientOn;
      c.BrepGeometryChannel = BrepGeometryChannel;
      c.ChannelCaps = ChannelCaps;
      c.GemTransforms = new List<Transform>(GemTransforms);
      return c;
    }

    public Channel Duplicate(Transform t)
    {
      // Moves every placed piece by t: the rail, orient mesh, body, caps and gem meshes are
      // duplicated and then transformed. The section and its rail line are not transformed because
      // they stay in world XY and are only placed onto rail frames during a rebuild.
      Channel c = new Channel(m_RailId);
      c.m_RailId = System.Guid.Empty;
      c.m_Gem = m_Gem.Duplicate();
      c.m_RailCurveOriginal = m_RailCurveOriginal.DuplicateCurve();
      bool rt = c.m_RailCurveOriginal.Transform(t);
      c.m_OrientObjectId = m_OrientObjectId;
      c.m_Parameters = m_Parameters.Duplicate();
      c.m_RailCurve = m_RailCurve.DuplicateCurve();
      c.m_ChannelSection =  m_ChannelSection.DuplicateCurve();
      c.m_GemTemplate = m_GemTemplate;
      c.m_GemsSize = m_GemsSize.Duplicate();
      c.m_MeshToOrientOn = m_MeshToOrientOn;
      if (m_MeshToOrientOn != null)
      {
        c.m_MeshToOrientOn = m_MeshToOrientOn.DuplicateMesh();
        bool mt = c.m_MeshToOrientOn.Transform(t);
      }

      if (BrepGeometryChannel != null)
      {
        Brep b = BrepGeometryChannel.DuplicateBrep();
        bool h = b.Transform(t);
        c.BrepGeometryChannel = b;
      }

      if (ChannelCaps != null)
      {
        if (ChannelCaps.Length > 0)
        {
          c.ChannelCaps = new Brep[ChannelCaps.Length];

          for (int qu = 0; qu < ChannelCaps.Length; qu++)
          {
            Brep a = ChannelCaps[qu];
            // Null cap slots stay null in the copy.
            if (a != null)
            {
              Brep w = a.DuplicateBrep();
              bool ss = w.Transform(t);
              c.ChannelCaps[qu] = w;
            }
          }
        }
      }

      // When this channel has no gem transforms, the copy keeps the list its own constructor
      // produced.
      if (GemTransforms != null)
      {
        if (GemTransforms.Count > 0)
        {
          List<Transform> gem_trans = new List<Transform>(GemTransforms);

          for (int i = 0; i < gem_trans.Count; i++)
          {
            // The product applies the stored placement first and then t, so each gem is set on the
            // original channel and then moved with it.
            gem_trans[i] = t * gem_trans[i];
          }

          c.GemTransforms = gem_trans;
        }
      }

      List<Mesh> gem_meshes = new List<Mesh>();
      foreach (Mesh gm in GemsToDraw)
      {
        Mesh dm = gm.DuplicateMesh();
        bool gt = dm.Transform(t);
        gem_meshes.Add(dm);
      }
      c.GemsToDraw = gem_meshes;

      return c;
    }

    /// <summary>
    /// Builds the closed outline used for end caps: both profile walls joined by straight lines
    /// across their start points and across their end points, so the gap between the walls is
    /// filled. Returns null without a profile curve or when joining yields nothing.
    /// </summary>
    private Curve CreateChannelProfile()
    {
      if(m_Parameters != null)
      if (m_Parameters.Profile != null)
      if (m_Parameters.Profile.Curve != null)
      {
      Curve c = m_Parameters.Profile.Curve.DuplicateCurve();
      Curve abc = m_Parameters.Profile.Curve.DuplicateCurve();
      // abcd is the same object as c, so the mirror acts on c. A mirror through the origin with
      // normal -X negates X, making c the left wall and leaving abc unmirrored as the right wall.
      Curve abcd = c;
      bool h = abcd.Transform(Transform.Mirror(Plane.WorldXY.Origin, Vector3d.XAxis * -1));

      // X is scaled by WallThickness and Y by Height; for example, thickness 0.5 and height 1 move
      // a profile point (1,1) to (0.5,1).
      c.Transform(Transform.Scale(Plane.WorldXY, m_Parameters.WallThickness, m_Parameters.Height, 1));
      bool x = abc.Transform(Transform.Scale(Plane.WorldXY, m_Parameters.WallThickness, m_Parameters.Height, 1));

      // With Width 1, the left wall shifts by -0.5 and the right wall by +0.5, leaving the width
      // between them.
      bool co = c.Translate(Vector3d.XAxis * -1 * m_Parameters.Width / 2);
      bool cov = abc.Translate(Vector3d.XAxis * m_Parameters.Width / 2);

      Line l = new Line(c.PointAtStart, abc.PointAtStart);
      NurbsCurve r1 = l.ToNurbsCurve();

      Line l2 = new Line(c.PointAtEnd, abc.PointAtEnd);
      NurbsCurve r2 = l2.ToNurbsCurve();

      Curve[] j = new Curve[4] { c, r1, abc, r2 };

      Curve[] cc = Curve.JoinCurves(j);
      if (cc != null && cc.Length > 0)
      {
        Curve rv = cc[0];
        return rv;
      }
      }
      return null;
    }

    /// <summary>
    /// Sets m_ChannelSection and m_RailCurve. With a profile curve it builds the walls as
    /// CreateChannelProfile does, then adds notches and a floor. Without one it builds a plain
    /// U-shaped box.
    /// </summary>
    private void CreateChannelSection()
    {
      if (m_Parameters != null)
        if (m_Parameters.Profile != null)
          if (m_Parameters.Profile.Curve != null)
          {
            Curve c = m_Parameters.Profile.Curve.DuplicateCurve();
            Curve abc = m_Parameters.Profile.Curve.DuplicateCurve();
            Curve abcd = c;
            bool h = abcd.Transform(Transform.Mirror(Plane.WorldXY.Origin, Vector3d.XAxis * -1));

            c.Transform(Transform.Scale(Plane.WorldXY, m_Parameters.WallThickness, m_Parameters.Height, 1));
            bool x = abc.Transform(Transform.Scale(Plane.WorldXY, m_Parameters.WallThickness, m_Parameters.Height, 1));

            bool co = c.Translate(Vector3d.XAxis * -1 * m_Parameters.Width / 2);
            bool cov = abc.Translate(Vector3d.XAxis * m_Parameters.Width / 2);

            // A unit V with its tip on +X; the cutter width and height scale it, so the default
            // 0.1 values give (0,0.05), (0.05,0) and (0,-0.05).
            Point3d[] pstnew = new Point3d[3]
            {new Point3d(0,0.5,0),new Point3d(0.5,0,0),new Point3d(0,-0.5,0)};

            Polyline polyp1 = new Polyline(pstnew);
            polyp1.Transform(Transform.Scale(Plane.WorldXY, m_Parameters.WallCutterWidth, m_Parameters.WallCutterHeigth, 1));
            // Raised to Height - WallCutterPosition, which is 1 - 0.1 = 0.9 with the defaults, and
            // moved right by Width/2; mirroring in the world YZ plane makes the left-hand copy.
            double da = m_Parameters.Height - m_Parameters.WallCutterPosition;
            polyp1.Transform(Transform.Translation(Vector3d.YAxis * da));
            polyp1.Transform(Transform.Translation(Vector3d.XAxis * m_Parameters.Width / 2));


            Polyline polyp2 = new Polyline(polyp1);
            polyp2.Transform(Transform.Mirror(Plane.WorldYZ));

            Line abc1 = new Line(c.PointAtStart,polyp2.First);
            Line abc3 = new Line(abc.PointAtStart, polyp1.First);


            // Floor corners take each wall's start X and end Y, lifted by GroundThickness.
            Point3d p3 = new Point3d(c.PointAtStart.X, c.PointAtEnd.Y,0);
            p3.Transform(Transform.Translation(Vector3d.YAxis * m_Parameters.GroundThickness));

            Point3d pe3 = new Point3d(abc.PointAtStart.X, abc.PointAtEnd.Y, 0);
            pe3.Transform(Transform.Translation(Vector3d.YAxis * m_Parameters.GroundThickness));

            Line abc6 = new Line(polyp2.Last, p3);
            Line abc7 = new Line(polyp1.Last, pe3);

            Line abc8 = new Line(p3, pe3);

            Line abc9 = new Line(c.PointAtEnd, abc.PointAtEnd);

            // The line across both wall ends becomes the rail line that is swept later to give the
            // ribbon the gems sit on.
            m_RailCurve = abc9.ToNurbsCurve();

            // Ten pieces run around the section in order; the first joined curve is kept and then
            // reversed.
            NurbsCurve[] jr = new NurbsCurve[10] { c.ToNurbsCurve(), abc1.ToNurbsCurve(), polyp1.ToNurbsCurve(), abc6.ToNurbsCurve(), abc8.ToNurbsCurve(), abc7.ToNurbsCurve(), polyp2.ToNurbsCurve(), abc3.ToNurbsCurve(), abc.ToNurbsCurve(), abc9.ToNurbsCurve() };

            Curve[] cc = Curve.JoinCurves(jr);
            m_ChannelSection = cc[0];
            bool rev = m_ChannelSection.Reverse();
            return;
          }


            // Box fallback: outer walls at x = ±(Width/2 + WallThickness) from y 0 to Height, and
            // inner walls at x = ±Width/2 from GroundThickness to Height. The defaults give outer
            // x ±1, inner x ±0.5 and inner floor y 0.2.
            Point3d p1n1 = new Point3d(-m_Parameters.Width / 2 - m_Parameters.WallThickness, m_Parameters.Height, 0);
            Point3d p1n2 = new Point3d(-m_Parameters.Width / 2 - m_Parameters.WallThickness, 0, 0);

            Point3d p1n3 = new Point3d(m_Parameters.Width / 2 + m_Parameters.WallThickness, m_Parameters.Height, 0);
            Point3d p1n4 = new Point3d(m_Parameters.Width / 2 + m_Parameters.WallThickness, 0, 0);


            Point3d p1n5 = new Point3d(-m_Parameters.Width / 2, m_Parameters.Height, 0);
            Point3d p1n6 = new Point3d(-m_Parameters.Width / 2, m_Parameters.GroundThickness, 0);


            Point3d p1n7 = new Point3d(m_Parameters.Width / 2, m_Parameters.Height, 0);
            Point3d p1n8 = new Point3d(m_Parameters.Width / 2, m_Parameters.GroundThickness, 0);

            Line l1 = new Line(p1n1,p1n2);
            NurbsCurve ln1 = l1.ToNurbsCurve();

            Line l2 = new Line(p1n3, p1n4);
            NurbsCurve ln2 = l2.ToNurbsCurve();

            Line l3 = new Line(p1n2, p1n4);
            NurbsCurve ln3 = l3.ToNurbsCurve();


            Line l4 = new Line(p1n5, p1n6);
            NurbsCurve ln4 = l4.ToNurbsCurve();

            Line l5 = new Line(p1n7, p1n8);
            NurbsCurve ln5 = l5.ToNurbsCurve();

            Line l6 = new Line(p1n6, p1n8);
            NurbsCurve ln6 = l6.ToNurbsCurve();


            Line l7 = new Line(p1n1, p1n5);
            NurbsCurve ln7 = l7.ToNurbsCurve();

            Line l8 = new Line(p1n7,p1n3);
            NurbsCurve ln8 = l8.ToNurbsCurve();



            // The outer bottom edge, from (-1,0) to (1,0) with the defaults, is the rail line; it
            // is set even if the join below fails.
            m_RailCurve = ln3.ToNurbsCurve();

            NurbsCurve[] box_lines = new NurbsCurve[8] { ln1, ln2, ln3, ln4, ln5, ln6, ln7, ln8};

            Curve[] box_curves = Curve.JoinCurves(box_lines);

            // If the eight lines do not join into exactly one curve, the previous section stays in
            // place.
            if (box_curves == null)return;
            if (box_curves.Length != 1) return;

            m_ChannelSection = box_curves[0];
    }

    /// <summary>
    /// Rebuilds the body, gems and caps from the current rail, interval, section and orient mesh.
    /// Gem lists are cleared first, so any early return leaves no gems. The body and caps keep
    /// their earlier values unless they are reassigned below.
    /// </summary>
    private void UpdateGeometry()
    {
      GemsToDraw.Clear();
      GemTransforms.Clear();
      if (m_Gem != null) Gems.Clear();

        if(m_RailCurveOriginal == null)
            return;
        
      Curve rail_curve = m_RailCurveOriginal.DuplicateCurve();
            rail_curve = rail_curve.Trim(m_Parameters.Interval);

      if (m_ChannelSection == null)
      {
        CreateChannelSection();
      }

      if (m_ChannelSection == null || m_RailCurve == null)
      {
        return;
      }

      Curve rcurve = m_RailCurve.DuplicateCurve();
      Curve channelprofile = m_ChannelSection.DuplicateCurve();
      List<Curve> sweeplines = new List<Curve>();
      List<Curve> railcurves = new List<Curve>();

      // With an orient mesh, sections sit on 21 frames (20 divisions with both ends) and each is
      // turned toward the mesh. Without one, a single section at parameter Interval.T0 is swept.
      if (MeshToOrient != null)
      {
        double[] param = rail_curve.DivideByCount(20,true);
        List<Plane> frames = new List<Plane>(rail_curve.GetPerpendicularFrames(param));
        
        // A closed rail's last frame coincides with its first, so it is dropped.
        if (rail_curve.IsClosed)
        {
          frames.RemoveAt(frames.Count - 1);
        }

        foreach (Plane frame in frames)
        {
          Plane p1 = frame;
          // This is the direction to the nearest mesh point, flattened into the frame plane.
          // Rotating about Z by 2π minus its angle from Y brings the frame's Y axis onto it, so
          // the section's height axis faces the object.
          Vector3d v = MeshToOrient.ClosestPoint(p1.Origin) - p1.Origin;
          v.Transform(Transform.PlanarProjection(p1));
          v.Unitize();

          double cy = Vector3d.VectorAngle(v, p1.YAxis, p1);
          cy = Math.PI * 2 - cy;
          bool df = p1.Rotate(cy, p1.ZAxis);

          // A half turn about X reverses Y and Z, turning the section upside down.
          if (m_Parameters.FlipChannel)
          {
            bool rx = p1.Rotate(Math.PI,p1.XAxis);
          }

          Curve mesh_curve = channelprofile.DuplicateCurve();
          bool asd = mesh_curve.Transform(Transform.PlaneToPlane(Plane.WorldXY, p1));
          
          // Plane equality is by value: the section on the last frame is left out, while its rail
          // line is still kept.
          if (frames[frames.Count-1] != p1)
          {
            sweeplines.Add(mesh_curve); 
          }
          
          Curve rail_curve_t = rcurve.DuplicateCurve();
          rail_curve_t.Transform(Transform.PlaneToPlane(Plane.WorldXY, p1));
          railcurves.Add(rail_curve_t);
        }
      }
      else
      {
          Plane frame_start;
          bool fplane = rail_curve.PerpendicularFrameAt(m_Parameters.Interval.T0, out frame_start);

          if (m_Parameters.FlipChannel)
          {
            bool rx = frame_start.Rotate(Math.PI, frame_start.XAxis);
          }

          bool a = channelprofile.Transform(Transform.PlaneToPlane(Plane.WorldXY, frame_start));
          rcurve.Transform(Transform.PlaneToPlane(Plane.WorldXY, frame_start));
          sweeplines.Add(channelprofile); 
          railcurves.Add(rcurve);
      }

      var w = new SweepOneRail();
      // ClosedSweep follows the rail, so a closed rail gives a closed body.
      w.ClosedSweep = rail_curve.IsClosed;

      if (sweeplines.Count < 1)
      {
        return;
      }
      // All sections are tried first. If that yields anything other than one Brep, only the first
      // section is tried. If that also fails, the body is cleared.
      Brep[] res1 = w.PerformSweep(rail_curve, sweeplines);
      if (res1 == null || res1.Length != 1)
      {
        res1 = w.PerformSweep(rail_curve, sweeplines[0]);
        if (res1 == null || res1.Length != 1)
        {
          BrepGeometryChannel = null;
          return;
        }
      }

      Brep res = res1[0];
      // Open ends are capped to make a solid; when capping returns null, the open sweep is kept.
      // An inward-facing result is flipped so its normals point out.
      Brep cover = res.CapPlanarHoles(Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

      if (cover != null)
      {
        BrepGeometryChannel = cover;
      }
      else
      {
        BrepGeometryChannel = res;
      }

      if (BrepGeometryChannel.SolidOrientation == BrepSolidOrientation.Inward)
      {
        BrepGeometryChannel.Flip();
      }

      var aqa = new SweepOneRail();
      aqa.ClosedSweep = rail_curve.IsClosed;
      // Sweeping the section's rail line gives a ribbon surface whose face frames orient the gems.
      // Without exactly one result, neither gems nor caps are rebuilt.
      Brep[] res2 = aqa.PerformSweep(rail_curve, railcurves);

      if (res2 == null || res2.Length != 1)
      {
        return;
      }
       Brep curve_res = res2[0];

      if (m_Parameters.GemElements > 1 && m_Gem != null)
      {
        // This is the gem's extent along the rail; FlipGems turns the gem a quarter turn, so the
        // other girdle lies along the rail.
        double gem_size = GemsSize.XGirdle;

        if (m_Parameters.FlipGems)
        {
          gem_size = GemsSize.YGirdle;
        }

        double gem_elements = (m_Parameters.GemElements - 1);
        double channel_length = rail_curve.GetLength() - m_Parameters.ChannelCapDistance * 2;
        double cap_distance_length = rail_curve.GetLength() - m_Parameters.ChannelCapDistance;

        // The first gem centre sits half a gem plus the cap distance from the start. A closed rail
        // starts at 0 and has one gap per gem instead of one fewer.
        double distance_to_gem = gem_size / 2 + m_Parameters.ChannelCapDistance;
        if (rail_curve.IsClosed)
        {
          distance_to_gem = 0;
          gem_elements = (m_Parameters.GemElements);
        }
        // For length 20, cap distance 1 and 5 gems of size 2: channel_length is 18 and the gap is
        // (18 - 10) / 4 = 2, giving centres at 2, 6, 10, 14 and 18, all within 19. For a closed
        // rail with cap 0: the gap is (20 - 10) / 5 = 2, giving centres 0, 4, 8, 12 and 16.
        double distance_between_gems = ((channel_length) - (gem_size * m_Parameters.GemElements)) / gem_elements;
        DistanceBetweenGems = distance_between_gems;

        Mesh aref = m_Gem.GemMesh.DuplicateMesh();

        // The reference plane for placement is a quarter turn about the gem normal when FlipGems
        // is set, and is flipped along with the channel when FlipChannel is set.
        Plane flip_plane = new Plane(m_Gem.Plane);

        if (m_Parameters.FlipGems)
        {
          flip_plane.Rotate(Math.PI / 2, m_Gem.Plane.ZAxis, m_Gem.Plane.Origin);
        }

        if (m_Parameters.FlipChannel)
        {
          flip_plane.Flip();
        }


        for (int i = 0; i < m_Parameters.GemElements; i++)
        {
         
            // Positions past the rail length minus the cap distance are skipped. The position
            // advances only when a gem is placed, so once one is skipped, all later ones are too.
            if (distance_to_gem <= cap_distance_length)
            {

              double paramt = 0;
              bool getLENgthh = rail_curve.LengthParameter(distance_to_gem, out paramt);
              Mesh copy = aref.DuplicateMesh();
              double paramu;
              double paramv;
              // The rail point is projected onto the ribbon's first face to read a surface frame
              // there.
              bool fcp = curve_res.Faces[0].ClosestPoint(rail_curve.PointAt(paramt), out paramu, out paramv);
              Plane simulate_frame;
              bool fp = curve_res.Faces[0].FrameAt(paramu, paramv, out simulate_frame);
              // Lifts gems to the notch height: 1 - 0.1 = 0.9 with the defaults. FlipChannel
              // negates it (fa - 2fa = -fa), giving -0.9.
              double fa = (m_Parameters.Height - m_Parameters.WallCutterPosition);

              if (m_Parameters.FlipChannel)
              {
                fa = fa - (fa * 2);
              }

              // The right-hand factor acts first: the gem is raised along the plane's Z by fa,
              // then carried from flip_plane to the surface frame. The same transform is stored
              // and applied to the mesh copy, so the two lists match by index.
              Transform mesh_orient = Transform.PlaneToPlane(flip_plane, simulate_frame);
              mesh_orient *= Transform.Translation(flip_plane.ZAxis * fa);

              bool de = copy.Transform(mesh_orient);

              GemTransforms.Add(mesh_orient);
              GemsToDraw.Add(copy);
              distance_to_gem += DistanceBetweenGems + gem_size;
            }
        }
      }

      // Caps are reset here, and only open rails with a positive cap distance get new ones.
      ChannelCaps = null;

      if (!rail_curve.IsClosed)
      {
        if (m_Parameters.ChannelCapDistance > 0)
        {
          CreateChannelCaps();
        }
      }
    }

    private void CreateChannelCaps()
    {
      // The two-slot array is allocated before the early returns, so a zero distance or a missing
      // profile leaves two null caps.
      ChannelCaps = new Brep[2];
      if (Math.Abs(m_Parameters.ChannelCapDistance - 0) < double.Epsilon)
      {
        return;
      }

      Curve profile = CreateChannelProfile();
      if (profile == null)
      {
        return;
      }
      Curve per_curve = m_RailCurveOriginal.Trim(m_Parameters.Interval);
      double per_curve_length = per_curve.GetLength();
      Interval ch = per_curve.Domain;

      double start_param;
      // Splits the trimmed rail at the cap distance from each end; for length 20 and distance 1,
      // the splits fall at lengths 1 and 19.
      bool p0 = per_curve.LengthParameter(m_Parameters.ChannelCapDistance, out start_param);
      double end_param;
      bool p1 = per_curve.LengthParameter(per_curve_length - m_Parameters.ChannelCapDistance, out end_param);

      Interval i1 = per_curve.Domain;

      Curve[] cre = new Curve[2] { per_curve.Trim(new Interval(ch.Min,start_param)), per_curve.Trim(new Interval(end_param, i1.Max)) };
      
      int i = 0;
      foreach (Curve c in cre)
      {
        Plane cha;
        // Each piece's start frame is taken on the whole trimmed rail, then turned toward the
        // orient mesh and flipped as the body sections are.
        bool m1 = per_curve.PerpendicularFrameAt(c.Domain.Min, out cha);

        if (MeshToOrient != null)
        {
          Vector3d v = MeshToOrient.ClosestPoint(cha.Origin) - cha.Origin;
          v.Transform(Transform.PlanarProjection(cha));
          v.Unitize();

          double cy = Vector3d.VectorAngle(v, cha.YAxis, cha);
          cy = Math.PI * 2 - cy;
          bool df = cha.Rotate(cy, cha.ZAxis);
        }

        if (m_Parameters.FlipChannel)
        {
          cha.Rotate(Math.PI, cha.XAxis);
        }

        Curve cross = profile.DuplicateCurve();
        bool df1 = cross.Transform(Transform.PlaneToPlane(Plane.WorldXY, cha));
        
        var w = new SweepOneRail();
        Brep[] res1 = w.PerformSweep(c, cross);

        if (res1 != null)
        {
          if (res1.Length == 1)
          {
            Brep cover = res1[0].CapPlanarHoles(Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);

            if (cover != null)
            {
              if (cover.IsSolid)
              {
                if (cover.SolidOrientation == BrepSolidOrientation.Inward)
                {
                  cover.Flip();
                }
              }

              ChannelCaps[i] = cover;
            }
            else
            {
              ChannelCaps[i] = null;
            }
          }
          else
          {
            ChannelCaps[i] = null;
          }
        }
        else
        {
          ChannelCaps[i] = null;
        }

        // i becomes 1 after the first piece, so the start cap lands in slot 0 and the end cap in
        // slot 1.
        i = 1;
      }
    }

    #endregion

    #region sub

    /// <summary>
    /// Holds the channel's shape and gem settings. Equals compares all fourteen fields, using
    /// double.Epsilon as the tolerance, so any nonzero difference between doubles counts as
    /// unequal.
    /// </summary>
    public class ChannelParameters : IEquatable<ChannelParameters>
    {
      #region Members
      /// <summary>
      /// Parameter sub-range of the rail to build on; Channel replaces the default (0,1) with the
      /// rail's domain.
      /// </summary>
      private Interval m_Interval;
      private bool m_FlipChannel;
      private bool m_FlipGems;
      private double m_Width;
      private double m_Height;
      private double m_WallThickness;
      private double m_GroundThickness;
      private ChannelProfile m_Profile;
      private double m_WallCutterHeigth;
      private double m_WallCutterWidth;
      private double m_WallCutterPosition;
      private double m_GemDiameter;
      private int m_GemElements;
      /// <summary>
      /// Length at each open rail end given over to caps and excluded from gem spacing; 0 means no
      /// caps.
      /// </summary>
      private double m_ChannelCapDistance;
      #endregion

      #region Methods
      public ChannelParameters()
      {
        m_Interval = new Interval(0, 1);
        m_Width = 1;
        m_Height = 1;
        m_WallThickness = 0.5;
        m_GroundThickness = 0.2;
        m_FlipGems = false;
        m_FlipChannel = false;
        m_Profile = Kernel.LibraryChannelProfiles.GetDefaultProfile();
        m_WallCutterHeigth = 0.1;
        m_WallCutterWidth = 0.1;
        m_WallCutterPosition = 0.1;
        m_GemDiameter = 1;
        m_GemElements = 5;
        m_ChannelCapDistance = 0;
      }

      public Interval Interval
      {
        get { return m_Interval; }
        set { m_Interval = value; }
      }

      public bool FlipChannel
      {
        get { return m_FlipChannel; }
        set { m_FlipChannel = value; }
      }

      public bool FlipGems
      {
        get { return m_FlipGems; }
        set { m_FlipGems = value; }
      }

      public double Width
      {
        get { return m_Width; }
        set { m_Width = value; }
      }
      public double Height
      {
        get { return m_Height; }
        set { m_Height = value; }
      }
      public double WallThickness
      {
        get { return m_WallThickness; }
        set { m_WallThickness = value; }
      }
      public double GroundThickness
      {
        get { return m_GroundThickness; }
        set { m_GroundThickness = value; }
      }

      public ChannelProfile Profile
      {
        get { return m_Profile; }
        set { m_Profile = value; }
      }
    
      public double WallCutterHeigth
      {
        get { return m_WallCutterHeigth; }
        set { m_WallCutterHeigth = value; }
      }
      public double WallCutterWidth
      {
        get { return m_WallCutterWidth; }
        set { m_WallCutterWidth = value; }
      }
      public double WallCutterPosition
      {
        get { return m_WallCutterPosition; }
        set { m_WallCutterPosition = value; }
      }

      public double ChannelCapDistance
      {
        get { return m_ChannelCapDistance; }
        set { m_ChannelCapDistance = value; }
      }

      public double GemDiameter
      {
        get { return m_GemDiameter; }
        set { m_GemDiameter = value; }
      }
      public int GemElements
      {
        get { return m_GemElements; }
        set { m_GemElements = value; }
      }

      public bool Equals(ChannelParameters other)
      {
        if (Math.Abs(Width - other.Width) > double.Epsilon)
        {
          return false;
        }

        if (Math.Abs(Height - other.Height) > double.Epsilon)
        {
          return false;
        }

        if (Math.Abs(WallThickness - other.WallThickness) > double.Epsilon)
        {
          return false;
        }

        if (Math.Abs(GroundThickness - other.GroundThickness) > double.Epsilon)
        {
          return false;
        }

        if (FlipChannel != other.FlipChannel)
        {
          return false;
        }

        if (FlipGems != other.FlipGems)
        {
          return false;
        }

        if (Math.Abs(Interval.Min - other.Interval.Min) > double.Epsilon)
        {
          return false;
        }

        if (Math.Abs(Interval.Max - other.Interval.Max) > double.Epsilon)
        {
          return false;
        }

        if (Math.Abs(WallCutterHeigth - other.WallCutterHeigth) > double.Epsilon)
        {
          return false;
        }

        if (Math.Abs(WallCutterWidth - other.WallCutterWidth) > double.Epsilon)
        {
          return false;
        }

        if (Math.Abs(WallCutterPosition - other.WallCutterPosition) > double.Epsilon)
        {
          return false;
        }

        // A null profile on either side makes the parameters unequal, even when both are null;
        // otherwise profiles match by Name alone.
        if(Profile == null || other.Profile == null)
          return false;

        if (Profile.Name != other.Profile.Name)
        {
          return false;
        }

        if (Math.Abs(GemDiameter - other.GemDiameter) > double.Epsilon)
        {
          return false;
        }

        if (GemElements != other.GemElements)
        {
          return false;
        }

        if (Math.Abs(ChannelCapDistance - other.ChannelCapDistance) > double.Epsilon)
        {
          return false;
        }


        return true;
      }


      public ChannelParameters Duplicate()
      {
        // Values are copied, but Profile refers to the same instance as in the source.
        ChannelParameters c = new ChannelParameters();
        c.Width = Width;
        c.Height = Height;
        c.WallThickness = WallThickness;
        c.GroundThickness = GroundThickness;
        c.FlipChannel = FlipChannel;
        c.FlipGems = FlipGems;
        c.Interval = new Interval(Interval);
        c.Profile = Profile;
        c.WallCutterHeigth = WallCutterHeigth;
        c.WallCutterWidth = WallCutterWidth;
        c.WallCutterPosition = WallCutterPosition;
        c.GemDiameter = GemDiameter;
        c.GemElements = GemElements;
        c.ChannelCapDistance = ChannelCapDistance;
        return c;
      }
      #endregion
    }
    #endregion
  }
}
