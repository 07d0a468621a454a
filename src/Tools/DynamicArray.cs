using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using EvroTra.Tools;

namespace EvroTra.Tools
{
    /// <summary>
    /// Prepara les dades per a generar un array dinàmic
    /// </summary>
    public class DynamicArray
    {
        private Curve _curve;
        private Mesh _meshToOrient;
        private List<Guid> _objectIDs;
        private DynamicArrayParameters _param;
        private Curve _trimmedCurve;
        private List<Transform> _transforms;

        /// <summary>
        ///     Crea la instància de la classe DynamicArray si no es null
        ///     si se li passa una Mesh amb el camp MeshToOrient, orientara el array sobre la referencia.
        ///     Acepta null mesh
        /// </summary>
        public DynamicArray(List<Guid> objectIDs, Curve curve, Mesh meshToOrient, DynamicArrayParameters param)
        {
            DisplayPipeline.PostDrawObjects += OnDrawOverlays;

            try
            {
                _param = param;
                _curve = curve.DuplicateCurve();
                _meshToOrient = meshToOrient;
                if (_meshToOrient != null)
                {
                    if (_meshToOrient.FaceNormals.Count == 0)
                    {
                        var computeFaceNormals = _meshToOrient.FaceNormals.ComputeFaceNormals();
                    }
                }
                ObjectIDs = objectIDs != null ? new List<Guid>(objectIDs) : null;
                Transforms = new List<Transform>();

                if (param == null)
                {
                    return;
                }
                if (objectIDs == null)
                {
                    return;
                }
                if (objectIDs.Count < 1)
                {
                    return;
                }
                Compute();
            }
            catch
            {
                DisplayPipeline.PostDrawObjects -= OnDrawOverlays;
                throw;
            }
        }

        /// <summary>
        ///     Llista de transformacions calculades per al array
        /// </summary>
        public List<Transform> Transforms
        {
            get { return _transforms; }
            private set { _transforms = value; }
        }

        /// <summary>
        /// Parametres que poden alterar el resultat de l'array
        /// </summary>
        public DynamicArrayParameters Parameters
        {
            get { return _param; }
            set
            {
                _param = value;

                // Recalcula
                Compute();

                RhinoDoc.ActiveDoc.Views.Redraw();
            }
        }

        /// <summary>
        ///     Corba que determina la trajectòria sobre la qual copiar les geometries de la llista ObjectIDs
        /// </summary>
        public Curve Curve
        {
            get { return _curve; }
            set
            {
                _curve = value;
                Compute();
            }
        }

        /// <summary>
        ///     Mesh per orientar els objectes de referencia de ObjectIDs
        /// </summary>
        public Mesh MeshToOrient
        {
            get { return _meshToOrient; }
            set
            {
                _meshToOrient = value;
                if (_meshToOrient != null)
                {
                    if (_meshToOrient.FaceNormals.Count == 0)
                    {
                        _meshToOrient.FaceNormals.ComputeFaceNormals();
                    }
                }
                Compute();
            }
        }

        /// <summary>
        ///     Objectes de referencia per fer l'array
        /// </summary>
        public List<Guid> ObjectIDs
        {
            get
            {
                return _objectIDs;
            }
            set
            {
                _objectIDs = value;
                Compute();
            }
        }

        /// <summary>
        ///     Calcula les transformacions necessaries per al array
        /// </summary>
        private void Compute()
        {
            if (ObjectIDs == null || ObjectIDs.Count < 1 || _curve == null || _param == null)
            {
                return;
            }

            // Tallam la corba segons el offset seleccionat
            _trimmedCurve = _curve.DuplicateCurve();

            if (_param.Flip)
            {
                _trimmedCurve.Reverse();
            }

            //Obtenim màximes mesures entre els objectes seleccionats
            var transformChoosenObjects = new List<RhinoObject>();
            foreach (var ID in ObjectIDs)
            {
                RhinoObject ro = RhinoDoc.ActiveDoc.Objects.Find(ID);
                if (ro != null)
                {
                    transformChoosenObjects.Add(ro);
                }
            }
            BoundingBox unionBBox;
            Geometry.TightBoundingBox(transformChoosenObjects.ToArray(), out unionBBox);
            if (!unionBBox.IsValid)
            {
                return;
            }

            // Agafem el pla de referencia com el pla d'origen per multiplicar l'escalat
            var tempPlane = Plane.WorldXY;
            tempPlane.Origin = unionBBox.Center;

            // Llistat de transformacions de pla a pla d'aquest array
            var planeTransforms = new List<Transform>();
            List<double> amplesObjectes;
            List<Vector3d> trivector; // Calculam l'ample, alt i profunt(mètres)
            List<Transform> scaleTransforms;

            switch (_param.ScalingMode)
            {
                case DynamicArrayParameters.ScalingModeType.None:
                    ComputeScaleModeNone(out amplesObjectes, out trivector, out scaleTransforms);
                    break;
                case DynamicArrayParameters.ScalingModeType.GradientIncrease:
                    ComputeScaleModeIncrease(out amplesObjectes, out trivector, out scaleTransforms);
                    break;
                case DynamicArrayParameters.ScalingModeType.GradientIncreaseDecrease:
                    ComputeScaleModeIncreaseDecrease(out amplesObjectes, out trivector, out scaleTransforms);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (Parameters.MatchToStart)
            {
                // Get trim range from the relative offsets for overlapping match
                var halfFirstObjWidth = amplesObjectes[0] / 2;
                var halfLastObjWidth = amplesObjectes[amplesObjectes.Count - 1] / 2;

                var normalValueFirst = _trimmedCurve.DivideByLength(halfFirstObjWidth, false);
                var normalValueEnd = _trimmedCurve.DivideByLength(_trimmedCurve.GetLength() - halfLastObjWidth, false);

                var from = normalValueFirst[0];
                var to = normalValueEnd[0];

                // Trim for overlapping match
                _trimmedCurve = _trimmedCurve.Trim(from, to);
            }

            // Obtenim les distancies per les quals el centre de gravetat de l'objecte es trobara sobre la trajectòria
            List<double> distances;
            switch (_param.Alignment)
            {
                case DynamicArrayParameters.Align.Left:
                    ComputeDistanceAlignLeft(amplesObjectes, out distances);
                    break;
                case DynamicArrayParameters.Align.Center:
                    ComputeDistanceAlignCenter(amplesObjectes, out distances);
                    break;
                case DynamicArrayParameters.Align.Right:
                    ComputeDistanceAlignRight(amplesObjectes, out distances);
                    break;
                case DynamicArrayParameters.Align.Justify:
                    ComputeDistanceAlignJustify(amplesObjectes, out distances);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Calculem els parametres de la corba per obtenir punts i vectors a traves de distancies
            var parameters = new List<double>(); // Params of curve
            var parameterIndices = new List<int>(); // Index de l'objecte de cada param
            for (int i = 0; i < distances.Count; i++)
            {
                if (Math.Abs(distances[i] - 0.0) < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
                {
                    // El param del principi de la triem manualment, NO donarà punts de tg
                    parameters.Add(_trimmedCurve.Domain.Min);
                    parameterIndices.Add(i);
                }
                else if (Math.Abs(distances[i] - _trimmedCurve.GetLength()) < RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)
                {
                    // El param del final el triem manualment, NO donarà punts de tg
                    parameters.Add(_trimmedCurve.Domain.Max);
                    parameterIndices.Add(i);
                }
                else
                {
                    // Agafem el param després de dividir la corba per la distancia calculada
                    var t = _trimmedCurve.DivideByLength(distances[i], true);
                    if (t != null && t.Length > 1)
                    {
                        var second = t[1];
                        parameters.Add(second);
                        parameterIndices.Add(i);
                    }
                }
            }
            if (parameters.Count < 2)
            {
                // Mínim han de ser dos parametres
                return;
            }

            // Calculem els planns sobre la corba acotada
            var perpFrames = _trimmedCurve.GetPerpendicularFrames(parameters);

            // Llistat de transformacions per al objecte contra el nou pla
            // Llistat de re-orientacions alineades amb una mesh
            Transforms = new List<Transform>();

            // Calculem l'orientació d'aquests planns envers la normal de la mesh donada
            for (int i = 0; i < perpFrames.Length; i++)
            {
                Plane plane = perpFrames[i];
                // Elevam un pla 90 graus per que quedi perpendicular a la corba
                plane.Rotate(RhinoMath.ToRadians(90), plane.ZAxis, plane.Origin);
                // Maniobra per obtenir un "Up" correcte
                plane.Rotate(-RhinoMath.ToRadians(90), plane.YAxis, plane.Origin);

                if (_meshToOrient != null)
                {
                    // Punt mes proper de la mesh
                    MeshPoint closeMPt = _meshToOrient.ClosestMeshPoint(plane.Origin, 0.0);

                    if (closeMPt != null)
                    {
                        // Obtenir el normal del la mesh, sobre el punt
                        Vector3f normal = _meshToOrient.FaceNormals[closeMPt.FaceIndex];

                        // rotar el pla perque quedi amb l'orientació de la mesh orientada cap a Z
                        Vector3d vector = new Vector3d(normal);
                        plane.Transform(Transform.Rotation(plane.ZAxis, vector, plane.Origin));
                    }
                }

                // Aplicar la transformació de pla a pla a la matriiu de transformacions
                Transform trans = Transform.PlaneToPlane(tempPlane, plane);
                planeTransforms.Add(trans);
            }

            // Llistat de movents en el eix Z, molts si variem alçada d'objecte
            var verticalMover = new List<Transform>();
            for (int i = 0; i < perpFrames.Length; i++)
            {
                switch (_param.VAligment)
                {
                    case DynamicArrayParameters.VAlign.Top:
                        verticalMover.Add(Transform.Translation(0, 0, -trivector[parameterIndices[i]].Z / 2 + _param.MoveZ)); // Afegim 1/2 de l'objecte al Z del que movam
                        break;
                    case DynamicArrayParameters.VAlign.Mid:
                        verticalMover.Add(Transform.Translation(0, 0, 0 + _param.MoveZ));
                        break;
                    case DynamicArrayParameters.VAlign.Bottom:
                        verticalMover.Add(Transform.Translation(0, 0, trivector[parameterIndices[i]].Z / 2 + _param.MoveZ)); // Afegim 1/2 de l'objecte al Z del que movam
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Efecte de rotació sobre l'eix X de l'array
            var startAngleTransform = Transform.Rotation(_param.StartAngle, Vector3d.XAxis, unionBBox.Center);
            RhinoApp.WriteLine(@"Start angle: {0}", _param.StartAngle);

            // Combinam tots els aspectes, la matriu de l'array, de l'escalat, de la posicio vertical i de la posicio horizotal
            Transforms = new List<Transform>();
            for (int i = 0; i < planeTransforms.Count; i++)
            {
                var serialTransform = planeTransforms[i] * startAngleTransform * verticalMover[i] * scaleTransforms[parameterIndices[i]];
                Transforms.Add(serialTransform);
            }
        }

        public void Dispose()
        {
            DisplayPipeline.PostDrawObjects -= OnDrawOverlays;
        }

        /// <summary>
        ///     Display curve
        /// </summary>
        private void OnDrawOverlays(object sender, DrawEventArgs e)
        {
            if (_curve != null)
            {
                e.Display.DrawCurve(_curve, Color.Purple, 3);
                if (_trimmedCurve != null)
                {
                    e.Display.DrawDirectionArrow(_trimmedCurve.PointAt(_trimmedCurve.Domain.Mid),
                        _trimmedCurve.TangentAt(_trimmedCurve.Domain.Mid), Color.Purple);
                }
            }
        }

        /// <summary>
        ///     Computes that scale state
        /// </summary>
        public bool ComputeScaleModeNone(out List<double> amplesObjectes, out List<Vector3d> mesures3D,
            out List<Transform> scaleTransform)
        {
            amplesObjectes = new List<double>();
            scaleTransform = new List<Transform>();
            mesures3D = new List<Vector3d>();

            //Obtenim màximes mesures entre els objectes seleccionats
            BoundingBox unionBBox;
            var transformChoosenObjects = new List<RhinoObject>();
            foreach (var ID in ObjectIDs)
            {
                RhinoObject ro = RhinoDoc.ActiveDoc.Objects.Find(ID);
                if (ro != null)
                {
                    transformChoosenObjects.Add(ro);
                }
            }
            Geometry.TightBoundingBox(transformChoosenObjects.ToArray(), out unionBBox);
            if (!unionBBox.IsValid)
            {
                return false;
            }

            // Calculam l'ample, alt i profunt(mètres)
            var width = unionBBox.Max.X - unionBBox.Min.X;
            var height = unionBBox.Max.Y - unionBBox.Min.Y;
            var deep = unionBBox.Max.Z - unionBBox.Min.Z;


            // Nomes userem aquestes dades per crear la llista de transformacions d'escala
            var listBBoxes = new List<BoundingBox>();
            for (var i = 0; i < _param.Copies; i++)
            {
                mesures3D.Add(new Vector3d(width, height, deep));
                listBBoxes.Add(unionBBox);
                var x = unionBBox.Max.X - unionBBox.Min.X;

                // Llista amples objectes
                amplesObjectes.Add(x);

                // Transform --> Sense escalat
                scaleTransform.Add(Transform.Scale(unionBBox.Center, 1.0));
            }

            return true;
        }

        /// <summary>
        ///     Computes that scale state
        /// </summary>
        public bool ComputeScaleModeIncrease(out List<double> amplesObjectes, out List<Vector3d> mesures3D,
            out List<Transform> scaleTransform)
        {
            amplesObjectes = new List<double>();
            scaleTransform = new List<Transform>();
            mesures3D = new List<Vector3d>();

            //Obtenim màximes mesures entre els objectes seleccionats
            var transformChoosenObjects = new List<RhinoObject>();
            foreach (var ID in ObjectIDs)
            {
                RhinoObject ro = RhinoDoc.ActiveDoc.Objects.Find(ID);
                if (ro != null)
                {
                    transformChoosenObjects.Add(ro);
                }
            }
            BoundingBox unionBBox;
            Geometry.TightBoundingBox(transformChoosenObjects.ToArray(), out unionBBox);
            if (!unionBBox.IsValid)
            {
                return false;
            }

            // Agafem el pla de referencia com el pla d'origen per multiplicar l'escalat
            var tempPlane = Plane.WorldXY;
            tempPlane.Origin = unionBBox.Center;

            var listBBoxes = new List<BoundingBox>();
            for (var i = 0; i < _param.Copies; i++)
            {
                var width = unionBBox.Max.X - unionBBox.Min.X;
                var height = unionBBox.Max.Y - unionBBox.Min.Y;
                var deep = unionBBox.Max.Z - unionBBox.Min.Z;

                // Calculam els increments per objecte en escala X, Y, Z
                var widthFinalObj = width + Parameters.IncrementX * i;
                var heightFinalObj = height + Parameters.IncrementY * i;
                var deepFinalObj = deep + Parameters.IncrementZ * i;

                // Calculam els increments per objecte en escala X, Y, Z
                var scaleFactorX = width > 0 ? widthFinalObj/width : 1.0;
                var scaleFactorY = height > 0 ? heightFinalObj/height : 1.0;
                var scaleFactorZ = deep > 0 ? deepFinalObj/deep : 1.0;

                // Llista mesures dels nous objectes
                mesures3D.Add(new Vector3d(widthFinalObj, heightFinalObj, deepFinalObj));

                // Llista amb totes dels caixes de contenció
                listBBoxes.Add(unionBBox);

                var x = (unionBBox.Max.X - unionBBox.Min.X)*scaleFactorX;
                // Llista amples objectes
                amplesObjectes.Add(x);

                // I hem d'afegri una transformació d'escala que agafi com origen el centre del pla del bitmap fins ara
                scaleTransform.Add(Transform.Scale(tempPlane, scaleFactorX, scaleFactorY, scaleFactorZ));
            }

            return true;
        }

        /// <summary>
        ///     Computes that scale state
        /// </summary>
        public bool ComputeScaleModeIncreaseDecrease(out List<double> amplesObjectes, out List<Vector3d> mesures3D,
            out List<Transform> scaleTransform)
        {
            amplesObjectes = new List<double>();
            scaleTransform = new List<Transform>();
            mesures3D = new List<Vector3d>();

            //Obtenim màximes mesures entre els objectes seleccionats
            var transformChoosenObjects = new List<RhinoObject>();
            foreach (var ID in ObjectIDs)
            {
                RhinoObject ro = RhinoDoc.ActiveDoc.Objects.Find(ID);
                if (ro != null)
                {
                    transformChoosenObjects.Add(ro);
                }
            }
            BoundingBox unionBBox;
            Geometry.TightBoundingBox(transformChoosenObjects.ToArray(), out unionBBox);
            if (!unionBBox.IsValid)
            {
                return false;
            }

            // Agafem el pla de referencia com el pla d'origen per multiplicar l'escalat
            var tempPlane = Plane.WorldXY;
            tempPlane.Origin = unionBBox.Center;

            // Calculam l'index del punt que situa el pendent de creixement a partir de total/2
            var midPoint = (_param.GradientElments - 1);

            var listBBoxes = new List<BoundingBox>();
            for (var i = 0; i < _param.Copies; i++)
            {
                var width = unionBBox.Max.X - unionBBox.Min.X;
                var height = unionBBox.Max.Y - unionBBox.Min.Y;
                var deep = unionBBox.Max.Z - unionBBox.Min.Z;
                
                // Calculam els increments per objecte en escala X, Y, Z
                var widthFinalObj = width + Parameters.IncrementX * i;
                var heightFinalObj = height + Parameters.IncrementY * i;
                var deepFinalObj = deep + Parameters.IncrementZ * i;
                
                // Normalitzam els decrements per afegir decreixement per sota del punt de "mig"
                if (i > midPoint)
                {
                    // Obtenim la posició en la que estam per calcular amb ella el valor del decrement a restar
                    var indexMirror = i - midPoint;

                    // Calculam el decrement multiplicant la posició en la que estam pel valor de decrement donat
                    widthFinalObj -= Parameters.IncrementX * indexMirror * 2;
                    heightFinalObj -= Parameters.IncrementY * indexMirror * 2;
                    deepFinalObj -= Parameters.IncrementZ * indexMirror * 2;
                }

                // Calculem els factors d'escalat per calcular els multiplicadors correctes
                var scaleFactorX = width > 0 ? widthFinalObj / width : 1.0;
                var scaleFactorY = height > 0 ? heightFinalObj / height : 1.0;
                var scaleFactorZ = deep > 0 ? deepFinalObj / deep : 1.0;

                // Llista mesures dels nous objectes
                mesures3D.Add(new Vector3d(widthFinalObj, heightFinalObj, deepFinalObj));

                // Llista amb totes dels caixes de contenció
                listBBoxes.Add(unionBBox);

                var x = (unionBBox.Max.X - unionBBox.Min.X) * scaleFactorX;
                // Llista amples objectes
                amplesObjectes.Add(x);

                // I hem d'afegri una transformació d'escala que agafi com origen el centre del pla del bitmap fins ara
                scaleTransform.Add(Transform.Scale(tempPlane, scaleFactorX, scaleFactorY, scaleFactorZ));
            }
            return true;
        }

        /// <summary>
        ///     Calculem les distancies alineant l'inici dels objectes
        /// </summary>
        public bool ComputeDistanceAlignLeft(List<double> amplesObjectes, out List<double> distances)
        {
            distances = new List<double>();
            double previousDistance = 0;
            for (int i = 0; i < amplesObjectes.Count; i++)
            {
                if (i == 0)
                {
                    distances.Add(0.0);
                }
                else
                {
                    double dist = previousDistance + amplesObjectes[i - 1] / 2 + Parameters.DistanceBetweenObjects +
                                  amplesObjectes[i] / 2;
                    distances.Add(dist);
                    previousDistance = dist;
                }
            }
            return true;
        }

        /// <summary>
        ///     Calculem les distancies alineant el final dels objectes
        /// </summary>
        public bool ComputeDistanceAlignRight(List<double> amplesObjectes, out List<double> distances)
        {
            var totalCurveLength = _trimmedCurve.GetLength();
            var totalLength = 0.0;
            foreach (var length in amplesObjectes)
            {
                totalLength += length;
            }
            totalLength += (amplesObjectes.Count - 1)*_param.DistanceBetweenObjects;
            var firstDist = totalCurveLength - totalLength;
            firstDist += amplesObjectes[amplesObjectes.Count - 1]/2;
            firstDist += amplesObjectes[0]/2;
            distances = new List<double>();
            double previousDistance = 0;
            for (int i = 0; i < amplesObjectes.Count; i++)
            {
                if (i == 0)
                {
                    distances.Add(firstDist);
                    previousDistance = firstDist;
                }
                else
                {
                    var dist = previousDistance + amplesObjectes[i - 1]/2 + Parameters.DistanceBetweenObjects +
                               amplesObjectes[i]/2;
                    distances.Add(dist);
                    previousDistance = dist;
                }
            }
            return true;
        }

        /// <summary>
        ///     Calculem les distancies alineant al centre
        /// </summary>
        public bool ComputeDistanceAlignCenter(List<double> amplesObjectes, out List<double> distances)
        {
            var totalCurveLength = _trimmedCurve.GetLength();
            var totalLength = 0.0;
            foreach (var length in amplesObjectes)
            {
                totalLength += length;
            }
            totalLength += (amplesObjectes.Count - 1)*_param.DistanceBetweenObjects;
            totalLength -= amplesObjectes[0]/2;
            totalLength -= amplesObjectes[amplesObjectes.Count - 1]/2;
            var firstDist = totalCurveLength/2 - totalLength/2;
            distances = new List<double>();
            double previousDistance = 0;
            for (int i = 0; i < amplesObjectes.Count; i++)
            {
                if (i == 0)
                {
                    distances.Add(firstDist);
                    previousDistance = firstDist;
                }
                else
                {
                    var dist = previousDistance + amplesObjectes[i - 1]/2 + Parameters.DistanceBetweenObjects +
                               amplesObjectes[i]/2;
                    distances.Add(dist);
                    previousDistance = dist;
                }
            }
            return true;
        }

        /// <summary>
        ///     Calculem les distnacies alineant enmedi tot el que es pugui
        /// </summary>
        public bool ComputeDistanceAlignJustify(List<double> amplesObjectes, out List<double> distances)
        {
            var totalCurveLength = _trimmedCurve.GetLength();

            var totalLength = 0.0;
            foreach (var length in amplesObjectes)
            {
                totalLength += length;
            }
            totalLength -= amplesObjectes[0]/2;
            totalLength -= amplesObjectes[amplesObjectes.Count - 1]/2;

            var gaps = amplesObjectes.Count - 1;
            var totalHole = totalCurveLength - totalLength;
            var distanceBetweenObjects = totalHole/gaps;

            distances = new List<double>();
            double previousDistance = 0;
            for (int i = 0; i < amplesObjectes.Count; i++)
            {
                if (i == 0)
                {
                    distances.Add(0);
                }
                else
                {
                    var dist = previousDistance + amplesObjectes[i - 1]/2 + distanceBetweenObjects +
                               amplesObjectes[i]/2;
                    distances.Add(dist);
                    previousDistance = dist;
                }
            }
            return true;
        }
    }
}
