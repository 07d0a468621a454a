/*
 * Builds an editable elliptical pedestal under a mesh in Rhino. The pedestal is a lofted solid
 * between a bottom ellipse on Z = 0 and a second ellipse at a chosen height, both centred on the
 * mesh's bounding-box centre. GetSupport seeds the sizes from the mesh's bounding box, creates six
 * gumball controls and then runs a command-line option loop. Dragging a gumball or editing an
 * option writes into the shared size fields, rebuilds the solid through CreateBase and redraws.
 * The display-pipeline hooks preview the first loft brep only while GetSupport runs, and size
 * changes are reported through OnBottomDiameterChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using EvroTra;
using Rhino.UI;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Display;
using EvroTra.Gumballs;

namespace EvroTra.Geometry.Supports
{
    /// <summary>
    /// 基础类
    /// </summary>
    public class SupportBase : Support
    {
        #region 底部尺寸
        /// <summary>
        /// 底部圆X方向距离
        /// </summary>
        Double dbottomDiameterX = 0;
        /// <summary>
        /// 底部圆Y方向距离
        /// </summary>
        Double dbottomDiameterY = 0;
        #endregion
        #region 相关参数
        /// <summary>
        /// 底部圆1的X方向控制箭头
        /// </summary>
        private Gumball1D bottomDiameterXGumball1;
        /// <summary>
        /// 底部圆1的Y方向控制箭头
        /// </summary>
        private Gumball1D bottomDiameterYGumball1;
        /// <summary>
        /// 底部圆2的X方向控制箭头
        /// </summary>
        private Gumball1D cut1X2Gumball1;
        /// <summary>
        /// 底部圆2的Y方向控制箭头
        /// </summary>
        private Gumball1D cut1Y2Gumball1;
        /// <summary>
        /// 高度的Z方向控制箭头
        /// </summary>
        private Gumball1D construction1HeightGumball1;
        /// <summary>
        /// 支撑面积大小线框控制
        /// </summary>
        private GumballOnPlane formGumball1;
        #endregion
        #region 属性
        /// <summary>
        /// 基础的高度（底部圆2所在的Z值）
        /// </summary>
        private Double dbasePlateHeight;
        /// <summary>
        /// 基础的原点
        /// </summary>
        private Point3d basePoint;
        /// <summary>
        /// 底部圆2的X方向距离
        /// </summary>
        private Double bottomDiameter1X;
        /// <summary>
        /// 底部圆2的Y方向距离
        /// </summary>
        private Double bottomDiameter1Y;

        /// <summary>
        /// 底部尺寸变化事件
        /// </summary>
        public event EventHandler OnBottomDiameterChange;
        /// <summary>
        /// 基础的原点
        /// </summary>
        public Point3d OriginPoint
        {
            get
            {
                // basePoint starts as the mesh box centre at Z = 0. After that it follows the
                // plane gumball's origin in UpdateGumballsAndBase.
                return basePoint;
            }
        }
        /// <summary>
        /// 底部圆1的X方向距离
        /// </summary>
        public Double BottonX
        {
            // Full width of the bottom ellipse along X; the ellipse and its gumball both use half
            // of it.
            get { return dbottomDiameterX; }
            set { dbottomDiameterX = value; }
        }
        /// <summary>
        /// 底部圆1的Y方向距离
        /// </summary>
        public Double BottonY
        {
            get { return dbottomDiameterY; }
            set { dbottomDiameterY = value; }
        }
        #endregion
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="mesh"></param>
        public SupportBase(Mesh mesh)
        {
            Mesh = mesh;
            BoundingBox box = mesh.GetBoundingBox(true);
            Point3d tPoint3 = box.Center;
            // The origin is dropped onto Z = 0 so the bottom ellipse sits on the world XY plane
            // whatever the mesh's height.
            tPoint3.Z = 0.0;
            basePoint = tPoint3;
        }
        /// <summary>
        /// 初始化支撑并计算
        /// </summary>
        /// <returns></returns>
        public Boolean GetSupport()
        {
            // The preview hooks stay attached only while this method runs and are removed after
            // the option loop ends.
            DisplayPipeline.CalculateBoundingBox += CalculateBoundingBox;
            DisplayPipeline.PostDrawObjects += PostDrawObjects;

            BoundingBox box = Mesh.GetBoundingBox(true);
            // A height of zero marks the first call, so later calls keep whatever height was set
            // before.
            if (Math.Abs(dbasePlateHeight - 0) < Double.Epsilon)  //只有第一次执行时，初始化基础的高度
            {
                dbasePlateHeight = (box.Min.Z);//获取mesh box 最小点的Z值
                dbasePlateHeight =Math.Round(dbasePlateHeight, 2);
                // If the mesh bottom rounds to 0.00, for example a mesh resting on the XY plane,
                // the height falls back to 10; otherwise both ellipses would lie in the same
                // plane.
                if (Math.Abs(dbasePlateHeight - 0) < Double.Epsilon)
                {
                    dbasePlateHeight = 10;
                }
            }
            Point3d boxMax = box.Max;
            Double maxX = Math.Abs(boxMax.X - box.Min.X), maxY = Math.Abs(boxMax.Y - box.Min.Y); ;//初始化生成时，重新计算底部圆大小X轴和Y轴大小
            // If either bottom size is zero, both are reseeded at 75% of the box extents, rounded
            // to 2 decimals; a 20 × 10 box gives 15 × 7.5.
            if (Math.Abs(BottonX - 0) < Double.Epsilon || Math.Abs(BottonY - 0) < Double.Epsilon)
            {
                BottonX = Math.Round(maxX * 0.75, 2);
                BottonY = Math.Round(maxY * 0.75, 2);
            }
            Point3d boxMax1 = box.Max;
            Double max1X = Math.Abs(boxMax1.X - box.Min.X), max1Y = Math.Abs(boxMax1.Y - box.Min.Y);
            // The upper ellipse is seeded at 40% of the extents, so the same 20 × 10 box gives 8 ×
            // 4, narrower than the bottom.
            if (bottomDiameter1X == 0 || bottomDiameter1Y == 0)
            {
                bottomDiameter1X = Math.Round(max1X * 0.4, 2);
                bottomDiameter1Y = Math.Round(max1Y * 0.4, 2);
            }
            #region gumball 及控件生成
            // Each one-dimensional gumball runs from the centre to the ellipse's edge, so its
            // Distance is half the size it controls; the drag handlers double it back.
            bottomDiameterXGumball1 = new Gumball1D(OriginPoint, new Point3d(OriginPoint.X + BottonX / 2, OriginPoint.Y, 0));
            bottomDiameterXGumball1.OnDragging += bottomDiameterXGumball1_OnDragging;
            bottomDiameterXGumball1.OnChange += NotifyBottomDiameterChange;
            bottomDiameterYGumball1 = new Gumball1D(OriginPoint, new Point3d(OriginPoint.X, OriginPoint.Y + BottonY / 2, 0));
            bottomDiameterYGumball1.OnDragging += bottomDiameterYGumball1_OnDragging;
            bottomDiameterYGumball1.OnChange += NotifyBottomDiameterChange;

            // The upper-ellipse gumballs start at the plate height so they sit on the upper
            // ellipse.
            cut1X2Gumball1 = new Gumball1D(new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight), new Point3d(OriginPoint.X + bottomDiameter1X / 2, OriginPoint.Y, dbasePlateHeight));
            cut1X2Gumball1.OnDragging += cut1X2Gumball1_OnDragging;
            // On release this calls UpdateGumballsAndBase, which realigns every control with the
            // changed sizes.
            cut1X2Gumball1.OnChange += UpdateGumballsAndBase;
            cut1Y2Gumball1 = new Gumball1D(new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight), new Point3d(OriginPoint.X, OriginPoint.Y + bottomDiameter1Y / 2, dbasePlateHeight));
            cut1Y2Gumball1.OnDragging += cut1Y2Gumball1_OnDragging;
            cut1Y2Gumball1.OnChange += UpdateGumballsAndBase;

            // The height gumball runs from the origin at Z = 0 straight up, so its Distance equals
            // the plate height.
            construction1HeightGumball1 = new Gumball1D(OriginPoint, new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight));
            construction1HeightGumball1.OnDragging += construction1HeightGumball1_OnDragging;
            construction1HeightGumball1.OnChange += UpdateGumballsAndBase;
            Plane tPlane = Plane.WorldXY;
            // The plane gumball starts at the box centre on Z = 0, matching the initial basePoint.
            // While it is dragged, UpdateGumballsAndBase moves the origin and every other control
            // with it.
            tPlane.Origin = new Point3d(box.Center.X, box.Center.Y, 0);
            formGumball1 = new GumballOnPlane(tPlane);
            formGumball1.OnDragging += UpdateGumballsAndBase;
            formGumball1.OnChange += NotifyBottomDiameterChange;
            #endregion
            EnableGumballs(true);   //显示控件
            // Builds the first solid so the preview has something to draw before any input.
            CreateBase(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            GetOption getOption = new GetOption();
            getOption.SetCommandPrompt("调整支撑大小(1)");
            OptionDouble icoDimension = new OptionDouble(dbasePlateHeight);     //高度控件
            OptionDouble width = new OptionDouble(BottonX);       //底部圆方向长度
            OptionDouble height = new OptionDouble(BottonY);
            OptionDouble radius = new OptionDouble(bottomDiameter1X);//顶部圆X方向长度
            OptionDouble wallThickness = new OptionDouble(bottomDiameter1Y);
            while (true)
            {
                // Options are cleared, re-added and reloaded from the fields on every pass.
                // Gumball drags between prompts change the fields without touching the option
                // objects.
                getOption.ClearCommandOptions();
                icoDimension.CurrentValue = dbasePlateHeight;
                width.CurrentValue = BottonX;
                height.CurrentValue = BottonY;
                radius.CurrentValue = bottomDiameter1X;
                wallThickness.CurrentValue = bottomDiameter1Y;
                int icoIndex = getOption.AddOptionDouble("构件高度", ref icoDimension);    //首先添加Z方向控件
                int widthIndex = getOption.AddOptionDouble("底部宽度X", ref width);
                int heightIndex=getOption.AddOptionDouble("底部宽度Y", ref height);
                int radiusIndex = getOption.AddOptionDouble("底部半径X", ref radius);
                int wallThicknessIndex = getOption.AddOptionDouble("底部半径Y", ref wallThickness);
                GetResult res = getOption.Get();
                // Cancel and Enter (Nothing) both end the editing; any other result just prompts
                // again.
                if (GetResult.Cancel == res || GetResult.Nothing == res)
                    break;
                else if (GetResult.Option == res)
                {
                    // The chosen index is matched against the indices returned when the options
                    // were added this pass, so only the edited field changes.
                    int optionIndex = getOption.Option().Index;
                    if (optionIndex == widthIndex)
                        BottonX = width.CurrentValue;
                    else if (optionIndex == heightIndex)
                        BottonY = height.CurrentValue;
                    else if (optionIndex == radiusIndex)
                        bottomDiameter1X = radius.CurrentValue;
                    else if (optionIndex == wallThicknessIndex)
                        bottomDiameter1Y = wallThickness.CurrentValue;
                    else if (optionIndex == icoIndex)
                        dbasePlateHeight = icoDimension.CurrentValue;
                    // Realigns the controls with the typed value. This call also rebuilds and
                    // redraws, and the next two lines do both again.
                    UpdateGumballsAndBase(getOption, EventArgs.Empty);
                    CreateBase(false);
                    Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
                }
            }
            getOption.Dispose();
            getOption = null;
               
            // These removals pair with the subscriptions at the top of the method, so the preview
            // stops once editing ends.
            DisplayPipeline.CalculateBoundingBox -= CalculateBoundingBox;  //移除预览绘制
            DisplayPipeline.PostDrawObjects -= PostDrawObjects;
            // Listeners are told once at the end, with null event data, whether or not anything
            // changed.
            if (OnBottomDiameterChange != null)
                OnBottomDiameterChange(this, null);

            return true;
        }
        /// <summary>
        /// 控件值变化时通知底部尺寸变化
        /// </summary>
        /// <param name="result"></param>
        void NotifyBottomDiameterChange(object result, EventArgs arg)
        {
            // Raised with null EventArgs, so handlers must not rely on the argument.
            if (OnBottomDiameterChange != null)
                OnBottomDiameterChange(this, null);
        }

        #region control1
        /// <summary>
        /// 显示或隐藏控件
        /// </summary>
        /// <param name="enable"></param>
        public override void EnableGumballs(bool enable)
        {
            // Requires GetSupport to have run first, because the controls are created there and
            // are null before.
            this.bottomDiameterXGumball1.EnableGumball = enable;
            this.bottomDiameterYGumball1.EnableGumball = enable;
            this.cut1X2Gumball1.EnableGumball = enable;
            this.cut1Y2Gumball1.EnableGumball = enable;
            this.construction1HeightGumball1.EnableGumball = enable;
            this.formGumball1.EnableGumball = enable;
        }
        internal override bool setBreps(bool forceClosed = false)
        {
            // Always returns true because CreateBase always does.
            return CreateBase(forceClosed);
        }
        /// <summary>
        /// 创建底座
        /// </summary>
        /// <returns></returns>
        internal Boolean CreateBase(Boolean flag = false)
        {
            // The bottom ellipse lies on the XY plane at the origin with half-sizes as semi-axes;
            // BottonX 15 and BottonY 7.5 give semi-axes 7.5 and 3.75.
            Plane plane = Plane.WorldXY;
            plane.Origin = OriginPoint;
            Ellipse ellipse1 = new Ellipse(plane, BottonX / 2,BottonY/2);
            Plane pp1 = new Plane(Plane.WorldXY);
            pp1.Origin = OriginPoint;
            // The upper plane is the XY plane lifted by the plate height. The origin's Z is
            // normally 0, so the absolute Z equals dbasePlateHeight.
            pp1.Translate(new Vector3d(0, 0, dbasePlateHeight));
            Ellipse ellipse2 = new Ellipse(pp1, bottomDiameter1X/ 2,bottomDiameter1Y/2);
            NurbsCurve nurbsCurve1 = ellipse1.ToNurbsCurve();   //底部圆
            NurbsCurve nurbsCurve2 = ellipse2.ToNurbsCurve();   //顶部圆
            List<Curve> loftCurve = new List<Curve>();
            loftCurve.Add(nurbsCurve1.DuplicateCurve());
            loftCurve.Add(nurbsCurve2.DuplicateCurve());
            // Tools.CreateLoftBreps fills _breps by reference from the two curves, bottom curve
            // first.
            Tools.CreateLoftBreps(loftCurve.ToArray(), ref _breps);
            List<Brep> listCapBrep = new List<Brep>();
            foreach (Brep planarHoleFace in _breps)       //封面头
            {
                // Caps the planar open ends using the document's absolute tolerance. Null results
                // are skipped, so Breps can hold fewer entries than _breps.
                Brep r = planarHoleFace.CapPlanarHoles(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
                if (r != null)
                    listCapBrep.Add(r);
            }
            // Breps receives the capped copies, while _breps keeps the loft results that the
            // preview draws.
            Breps = listCapBrep.ToArray();
            // Orientation is normalised only on members of _breps that are already closed solids;
            // the capped copies in Breps are not touched here.
            foreach (Brep brep in _breps)
            {
                if (brep.IsSolid)
                {
                    if (brep.SolidOrientation != BrepSolidOrientation.Outward)   //当法线不是外向时，反转法线
                        brep.Flip();
                }
            }
            return true;
        }
        #endregion
        #region 相关事件
        /// <summary>
        /// 重建对象的属性值
        /// </summary>
        /// <param name="result"></param>
        private void UpdateGumballsAndBase(object result, EventArgs arg)
        {
            // The plane gumball's origin becomes the new base point first, so every control below
            // is placed around the moved centre.
            basePoint = formGumball1.CurrentPlane.Origin;
            cut1Y2Gumball1.SetValues(new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight), new Point3d(OriginPoint.X, OriginPoint.Y + bottomDiameter1Y / 2, dbasePlateHeight));
            cut1X2Gumball1.SetValues(new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight), new Point3d(OriginPoint.X + bottomDiameter1X / 2, OriginPoint.Y, dbasePlateHeight));
            bottomDiameterXGumball1.SetValues(OriginPoint, new Point3d(OriginPoint.X + BottonX / 2, OriginPoint.Y, 0));
            bottomDiameterYGumball1.SetValues(OriginPoint, new Point3d(OriginPoint.X, OriginPoint.Y + BottonY / 2, 0));
            construction1HeightGumball1.SetValues(OriginPoint, new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight));
            CreateBase(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// Z方向赋值
        /// </summary>
        /// <param name="result"></param>
        private void construction1HeightGumball1_OnDragging(object result, EventArgs arg)
        {
            // The exact comparison skips a rebuild when the drag has not changed the height. A
            // change moves the upper controls to the new Z so they stay on the upper ellipse.
            if (dbasePlateHeight == construction1HeightGumball1.Distance)
                return;
            else
                dbasePlateHeight = construction1HeightGumball1.Distance;
            cut1Y2Gumball1.SetValues(new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight), new Point3d(OriginPoint.X, OriginPoint.Y + bottomDiameter1Y / 2, dbasePlateHeight));
            cut1X2Gumball1.SetValues(new Point3d(OriginPoint.X, OriginPoint.Y, dbasePlateHeight), new Point3d(OriginPoint.X + bottomDiameter1X / 2, OriginPoint.Y, dbasePlateHeight));
            CreateBase(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// 控件2Y赋值
        /// </summary>
        /// <param name="result"></param>
        private void cut1Y2Gumball1_OnDragging(object result, EventArgs arg)
        {
            // Doubles the half distance, so a drag to 4 gives an upper Y size of 8. Only the shape
            // is rebuilt here; the other controls are realigned through OnChange when the drag
            // ends.
            if (bottomDiameter1Y == cut1Y2Gumball1.Distance * 2)
                return;
            else
                bottomDiameter1Y = cut1Y2Gumball1.Distance * 2;
            CreateBase(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// 控件2X赋值
        /// </summary>
        /// <param name="result"></param>
        private void cut1X2Gumball1_OnDragging(object result, EventArgs arg)
        {
            // Same as the Y handler: a Distance of 4 makes the upper X size 8, and the exact
            // comparison avoids rebuilding for an unchanged value.
            if (bottomDiameter1X == cut1X2Gumball1.Distance * 2)
                return;
            else
                bottomDiameter1X = cut1X2Gumball1.Distance * 2;
            CreateBase(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// 控件1Y赋值
        /// </summary>
        /// <param name="result"></param>
        private void bottomDiameterYGumball1_OnDragging(object result, EventArgs arg)
        {
            // Releasing this control raises NotifyBottomDiameterChange rather than
            // UpdateGumballsAndBase, so the other controls are not realigned after a bottom-size
            // drag.
            if (BottonY == bottomDiameterYGumball1.Distance * 2)
                return;
            else
                BottonY = bottomDiameterYGumball1.Distance * 2;
            CreateBase(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }
        /// <summary>
        /// 控件1X赋值
        /// </summary>
        /// <param name="result"></param>
        private void bottomDiameterXGumball1_OnDragging(object result, EventArgs arg)
        {
            // Doubles the half distance into the full bottom X size, so a Distance of 7.5 gives
            // BottonX 15.
            if (BottonX == bottomDiameterXGumball1.Distance * 2)
                return;
            else
                BottonX = bottomDiameterXGumball1.Distance * 2;
            CreateBase(false);
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
        }
        #endregion
        /// <summary>
        /// 绘制内层相关工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void PostDrawObjects(object sender, DrawEventArgs e)
        {
            // Only the first element of _breps is drawn shaded with Tools.MaterialBase; the capped
            // copies in Breps are not drawn here.
            if (_breps != null)
            {
                if (_breps.Any() && _breps[0] != null)
                    e.Display.DrawBrepShaded(_breps[0], Tools.MaterialBase);
            }
        }
        /// <summary>
        /// 添加绘制内层的工作列框到BOUNdingBOX
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void CalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
            // Adds the preview brep's box to the scene bounds so the viewport does not clip the
            // preview.
            if(_breps!=null)
            {
                if (_breps.Count() > 0 && _breps[0] != null)
                    e.IncludeBoundingBox(_breps[0].GetBoundingBox(false));
            }
        }
    }
}
