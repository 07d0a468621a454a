namespace EvroTra.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Annotations;
    using Rhino.Geometry;

    /// <summary>
    /// delaunay triangulation form List of System.Point.  !! creates 2.5d mesh with input z coordinates discarded !!
    /// </summary>
    public static class DelaunayTriangulation2D
    {
        /// <summary>
        /// Creates a 2.5d mesh from point list, input z coordinates are discarded.
        /// </summary>
        /// <param name="vertex">List of vertex to be triangulated</param>
        /// <returns></returns>
        public static Mesh Triangulate(List<Point2d> vertex)
        {
            int n = vertex.Count;

            if (n < 3)
            {
                throw new ArgumentException("Not enough vertices to triangulate");
            }

            // calculate maximum amount of triangles
            int maxTriangles = 4 * n;

            double minX = vertex[0].X;
            double minY = vertex[0].Y;
            double maxX = minX;
            double maxY = minY;

            for (int i = 1; i < n; ++i)
            {
                if (vertex[i].X < minX)
                {
                    minX = vertex[i].X;
                }

                if (vertex[i].X > maxX)
                {
                    maxX = vertex[i].X;
                }

                if (vertex[i].Y < minY)
                {
                    minY = vertex[i].Y;
                }

                if (vertex[i].Y > maxY)
                {
                    maxY = vertex[i].Y;
                }
            }

            double dMaxDelta = ((maxX - minX) > (maxY - minY)) ? (maxX - minX) : (maxY - minY);

            double centreX = (maxX + minX) * 0.5;
            double centreY = (maxY + minY) * 0.5;

            /* set up the supertriangle
             * this is a triangle which encompasses all the sample points.
             * the supertriangle coordinates are added to the end of the
             * vertex list. the supertriangle is the first triangle in
             * the triangle list.
             */
            vertex.Add(new Point2d(centreX - 2 * dMaxDelta, centreY - dMaxDelta));
            vertex.Add(new Point2d(centreX, centreY + 2 * dMaxDelta));
            vertex.Add(new Point2d(centreX + 2 * dMaxDelta, centreY - dMaxDelta));

            var triangle = new List<Triangle> { new Triangle(n, n + 1, n + 2) }; // add supertriangle

            /* include each point one at a time into the existing mesh */
            for (int i = 0; i < n; ++i)
            {
                /* set up the edge buffer.
                 * if the point (vertex[i].x,vertex[i].y) lies inside the circumcircle then the
                 * three edges of that triangle are added to the edge buffer and
                 * that triangle is removed. */

                var edges = new List<Edge>();

                for (int j = 0; j < triangle.Count; j++)
                {
                    if (CircumCircleContains(vertex[i], vertex[triangle[j].FirstVertex], vertex[triangle[j].SecondVertex], vertex[triangle[j].ThirdVertex]))
                    {
                        edges.Add(new Edge(triangle[j].FirstVertex, triangle[j].SecondVertex));
                        edges.Add(new Edge(triangle[j].SecondVertex, triangle[j].ThirdVertex));
                        edges.Add(new Edge(triangle[j].ThirdVertex, triangle[j].FirstVertex));

                        triangle.RemoveAt(j);
                        --j;
                    }
                } // for nTriangles

                if (i >= n)
                {
                    continue;
                }

                /* Tag multiple edges
                 * Note: if all triangles are specified anti-clockwise then all
                 * interior edges are opposite pointing in direction.
                 */
                for (int j = edges.Count - 2; j >= 0; --j)
                {
                    for (int k = edges.Count - 1; k >= j + 1; --k)
                    {
                        if (edges[j].Equals(edges[k]))
                        {
                            edges.RemoveAt(k);
                            edges.RemoveAt(j);
                            --k;
                        }
                    }
                } // for nEdges

                /* form new triangles for the current point
                 * skipping over any tagged edges.
                 * all edges are arranged in clockwise order.
                 */
// ReSharper disable ForCanBeConvertedToForeach
                for (int j = 0; j < edges.Count; ++j)
                {
                    if (triangle.Count >= maxTriangles)
                    {
                        throw new System.ApplicationException("Count optimize code to stay within maximum memory");
                    }

                    triangle.Add(new Triangle(edges[j].StartPoint, edges[j].EndPoint, i));
                }
// ReSharper restore ForCanBeConvertedToForeach
                
                edges.Clear();
                edges = null;
            } // for vertex[i]

            /* remove triangles with supertriangle vertices
             * these are triangles which have a vertex number greater than n
             */
            for (int i = triangle.Count - 1; i >= 0; --i)
            {
                if (triangle[i].FirstVertex >= n || triangle[i].SecondVertex >= n || triangle[i].ThirdVertex >= n)
                {
                    triangle.RemoveAt(i);
                }
            }

            vertex.RemoveAt(vertex.Count - 1);
            vertex.RemoveAt(vertex.Count - 1);
            vertex.RemoveAt(vertex.Count - 1);

            triangle.TrimExcess();

            var tempMesh = new Mesh();

            for (int i = 0; i < vertex.Count; i++)
            {
                tempMesh.Vertices.SetVertex(i, new Point3d(vertex[i].X, vertex[i].Y, 0));
            }

            foreach (Triangle face in triangle)
            {
                tempMesh.Faces.AddFace(face.FirstVertex, face.SecondVertex, face.ThirdVertex);
            }

            return tempMesh;
        } //Delaunay 2D

        /* returns true if the point p is inside the circumcircle made up
        * of the points c1,c2,c3
        * NOTE: A point on the edge is inside the circumcircle 
        */
        static bool CircumCircleContains(Point2d p, Point2d c1, Point2d c2, Point2d c3)
        {
            double m1, m2, mx1, mx2, my1, my2, xc, yc;

            /* Check for coincident points */
            if (Math.Abs(c1.Y - c2.Y) < double.Epsilon && Math.Abs(c2.Y - c3.Y) < double.Epsilon)
            {
                return false;
            }

            if (Math.Abs(c2.Y - c1.Y) < double.Epsilon)
            {
                m2 = -(c3.X - c2.X) / (c3.Y - c2.Y);
                mx2 = (c2.X + c3.X) * 0.5;
                my2 = (c2.Y + c3.Y) * 0.5;
                xc = (c2.X + c1.X) * 0.5;
                yc = m2 * (xc - mx2) + my2;
            }
            else if (Math.Abs(c3.Y - c2.Y) < double.Epsilon)
            {
                m1 = -(c2.X - c1.X) / (c2.Y - c1.Y);
                mx1 = (c1.X + c2.X) * 0.5;
                my1 = (c1.Y + c2.Y) * 0.5;
                xc = (c3.X + c2.X) * 0.5;
                yc = m1 * (xc - mx1) + my1;
            }
            else
            {
                m1 = -(c2.X - c1.X) / (c2.Y - c1.Y);
                m2 = -(c3.X - c2.X) / (c3.Y - c2.Y);
                mx1 = (c1.X + c2.X) * 0.5;
                mx2 = (c2.X + c3.X) * 0.5;
                my1 = (c1.Y + c2.Y) * 0.5;
                my2 = (c2.Y + c3.Y) * 0.5;
                xc = (m1 * mx1 - m2 * mx2 + my2 - my1) / (m1 - m2);
                yc = m1 * (xc - mx1) + my1;
            }

            double dx = c2.X - xc;
            double dy = c2.Y - yc;
            double rsqr = dx * dx + dy * dy;

            dx = p.X - xc;
            dy = p.Y - yc;
            double drsqr = dx * dx + dy * dy;

            return (drsqr <= rsqr);
        }
    } //DT2D
}

namespace Annotations
{
    /// <summary>
    /// Structure to hold a triangle specified by 3 integers from an external vertex store
    /// </summary>
    internal struct Triangle
    {
        public int FirstVertex, SecondVertex, ThirdVertex;   /* The triangle */

        public Triangle(int point1, int point2, int point3)
        {
            FirstVertex = point1;
            SecondVertex = point2;
            ThirdVertex = point3;
        }
    }
}
