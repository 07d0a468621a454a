/*
 * Splits the triangles listed in faceList whose edges are longer than distanceThreshold, and
 * splits their neighbouring faces along the long edges they share with them, so that both faces
 * meeting at a split edge use the same new vertex. It first records each edge of the listed faces
 * with its length and gives every face a three-mark pattern of long and short edges. It then lets
 * DivideMesh fill a map from edge key to new vertex. From each pattern it builds replacement
 * triangles, adds them and deletes the replaced faces. It returns the indices of the pieces cut
 * from the listed faces, shifted to match the compacted face list.
 */
using System;
using System.Linq;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using EvroTra.Artistic.RhinoEmboss.Tools;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using IndexPair = EvroTra.Geometry.Pave.SortedIndexPair;

namespace EvroTra.Artistic.RhinoEmboss
{
  public partial class EmbossProject
  {
    /// <summary>
    /// The mesh is edited in place through ref. faceList is only read, because the method reassigns
    /// its own copy of the reference and never changes the caller's list.
    /// </summary>
    private List<int> DivideQuadFaceNotDefect(ref Mesh mesh, List<int> faceList, double distanceThreshold)
    {
      // markers of a long and a short edge, in the order AB, BC, CA
      const string longEdgeMark = "X";
      // The two marks differ, so each of the seven patterns with at least one long edge matches
      // exactly one case label in the switch below. An all-short pattern is never stored, since
      // only faces with a nonzero long-edge count are kept.
      const string shortEdgeMark = "        ";

      // Every later step reads only corners A, B and C, so a quad's fourth corner would be ignored
      // if quads were not first split into triangles.
      mesh.Faces.ConvertQuadsToTriangles();
      // List to save the vertices of the processed faces;
      var retainedFace_sliceIndices = new List<int>();
      // List to save all the original faces which are sliced;
      var sliceFace_sliceIndices = new List<int>();
      // List to save all the new faces which slice the original faces of the input list.
      var newFace_sliceIndices = new List<int>();

      // faceList is replaced with an empty list at the end of the body, so the body runs at most
      // once and never runs for an empty input list.
      while (faceList.Count > 0)
      {
        // list for possible new faces
        var possibleAdjace_sliceIndices = new List<int>();

        // Part 0: Find the adjacent faces of the slice.
        var edge_list = new Dictionary<IndexPair, Edge>(new IndexPair.EqualityComparer());
        // keep track of original face with long edges;
        var originalFace_sliceIndices = new Dictionary<int, string>();
        // Pass over the listed faces: it stores their edges and the patterns of faces with a long
        // edge, and gathers the neighbours that are not listed.
        foreach (var index in faceList)
        {
          // Indices at or past the face count are skipped without any error.
          if (index >= mesh.Faces.Count) continue;

          var face = mesh.Faces[index];
          var indexPair_AB = new IndexPair(face.A, face.B);
          var indexPair_BC = new IndexPair(face.B, face.C);
          var indexPair_CA = new IndexPair(face.C, face.A);

          var p_A = (Point3d)mesh.Vertices[face.A];
          var p_B = (Point3d)mesh.Vertices[face.B];
          var p_C = (Point3d)mesh.Vertices[face.C];

          if (!retainedFace_sliceIndices.Contains(face.A))
            retainedFace_sliceIndices.Add(face.A);
          if (!retainedFace_sliceIndices.Contains(face.B))
            retainedFace_sliceIndices.Add(face.B);
          if (!retainedFace_sliceIndices.Contains(face.C))
            retainedFace_sliceIndices.Add(face.C);

          // write message for the long edges;
          string message_SingleLongEdge = "";
          int count_SingleLongEdge = 0;

          // Dictionary.Add throws on a key already present. This check lets a later face whose
          // edge key is equal under IndexPair.EqualityComparer reuse the stored Edge instead of
          // failing.
          if (!edge_list.ContainsKey(indexPair_AB))
          {
            var ab = new Edge(indexPair_AB, p_A, p_B);
            edge_list.Add(indexPair_AB, ab);
          }
          // The test is strict, so with a threshold of 2 an edge of length exactly 2 counts as
          // short and is not split.
          if (edge_list[indexPair_AB].Length > distanceThreshold)
          {
            message_SingleLongEdge = message_SingleLongEdge + longEdgeMark;
            count_SingleLongEdge++;
          }
          else
          {
            message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
          }


          if (!edge_list.ContainsKey(indexPair_BC))
          {
            var bc = new Edge(indexPair_BC, p_B, p_C);
            edge_list.Add(indexPair_BC, bc);
          }
          if (edge_list[indexPair_BC].Length > distanceThreshold)
          {
            message_SingleLongEdge = message_SingleLongEdge + longEdgeMark;
            count_SingleLongEdge++;
          }
          else
          {
            message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
          }


          if (!edge_list.ContainsKey(indexPair_CA))
          {
            var ca = new Edge(indexPair_CA, p_C, p_A);
            edge_list.Add(indexPair_CA, ca);
          }
          if (edge_list[indexPair_CA].Length > distanceThreshold)
          {
            message_SingleLongEdge = message_SingleLongEdge + longEdgeMark;
            count_SingleLongEdge++;
          }
          else
          {
            message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
          }


          // add the original face with a long edge into a Dictionary
          if ((count_SingleLongEdge != 0) && !originalFace_sliceIndices.ContainsKey(index))
          {
            // The marks are appended in the order AB, BC, CA. For example, a face with only BC
            // long is stored as short, long, short.
            originalFace_sliceIndices.Add(index, message_SingleLongEdge);
          }

          // Add new face to list
          // find the first ring adjacent face of the slice
          var first_ring_adjacent_faces = new List<int>(mesh.Faces.AdjacentFaces(index));
          // A face next to two listed faces is added once per listed neighbour, so this list can
          // hold the same index more than once.
          possibleAdjace_sliceIndices.AddRange(first_ring_adjacent_faces.FindAll(delegate(int i) { return !faceList.Contains(i); }));
        }


        // edge_list holds only edges of listed faces, so a neighbour can have a long mark only on
        // an edge it shares with a listed face. Its other edges are marked short and are not
        // split.
        foreach (var index in possibleAdjace_sliceIndices)
        {
          var face = mesh.Faces[index];
          var indexPair_AB = new IndexPair(face.A, face.B);
          var indexPair_BC = new IndexPair(face.B, face.C);
          var indexPair_CA = new IndexPair(face.C, face.A);

          // write message for the long edges;
          string message_SingleLongEdge = "";
          int count_SingleLongEdge = 0;

          if (edge_list.ContainsKey(indexPair_AB))
          {
            if (edge_list[indexPair_AB].Length > distanceThreshold)
            {
              message_SingleLongEdge = message_SingleLongEdge + longEdgeMark;
              count_SingleLongEdge++;
            }
            else
            {
              message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
            }
          }
          else
          {
            message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
          }

          if (edge_list.ContainsKey(indexPair_BC))
          {
            if (edge_list[indexPair_BC].Length > distanceThreshold)
            {
              message_SingleLongEdge = message_SingleLongEdge + longEdgeMark;
              count_SingleLongEdge++;
            }
            else
            {
              message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
            }
          }
          else
          {
            message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
          }


          if (edge_list.ContainsKey(indexPair_CA))
          {
            if (edge_list[indexPair_CA].Length > distanceThreshold)
            {
              message_SingleLongEdge = message_SingleLongEdge + longEdgeMark;
              count_SingleLongEdge++;
            }
            else
            {
              message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
            }
          }
          else
          {
            message_SingleLongEdge = message_SingleLongEdge + shortEdgeMark;
          }


          // add the adjacent face with a long edge into a Dictionary
          if ((count_SingleLongEdge != 0) && !originalFace_sliceIndices.ContainsKey(index))
          {
            // The key check keeps the first pattern stored for a face. It skips repeats of a
            // neighbour gathered more than once, and any face already stored during the pass over
            // the listed faces.
            originalFace_sliceIndices.Add(index, message_SingleLongEdge);
          }
        }

        // part 0: filter out the duplicate faces on the edge
        var shared_vertex_to_new_vertex = new Dictionary<IndexPair, int>(new IndexPair.EqualityComparer());
        // This call comes after both passes, so all edges of the listed faces are in edge_list.
        // Each case below looks up the same map entry for a given edge key, so the two faces on a
        // split edge share its new vertex.
        DivideMesh(ref mesh, edge_list, distanceThreshold, ref shared_vertex_to_new_vertex);
        foreach (var index_P in shared_vertex_to_new_vertex)
        {
          retainedFace_sliceIndices.Add(index_P.Value);
        }

        // part 1: slice the retained original face
        var sliceFace_newInputIndices = new List<List<int>>();          // new faces of the faces in the input list
        var retainedFace_newInputIndices = new List<List<int>>();       // new faces of the adjacent faces

        foreach (var face in originalFace_sliceIndices)
        {
          var mesh_face = mesh.Faces[face.Key];

          var indexPair_AB = new IndexPair(mesh_face.A, mesh_face.B);
          var indexPair_BC = new IndexPair(mesh_face.B, mesh_face.C);
          var indexPair_CA = new IndexPair(mesh_face.C, mesh_face.A);

          // A long edge with no entry in shared_vertex_to_new_vertex makes its lookup throw; the
          // catch handles that.
          try
          {
            // Each case builds the same pieces for listed and for neighbouring faces and differs
            // only in the target list. Every piece lists its corners in the cyclic order that A,
            // B, C runs.
            switch (face.Value)
            {
              // With all three edges long, writing Mab, Mbc and Mca for the new vertices on the
              // edges, the face becomes three corner triangles (A,Mab,Mca), (Mab,B,Mbc),
              // (Mbc,C,Mca) and the middle triangle (Mab,Mbc,Mca).
              case longEdgeMark + longEdgeMark + longEdgeMark:
                if (faceList.Contains(face.Key))
                {
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB], shared_vertex_to_new_vertex[indexPair_CA] });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_BC], mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA] });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], shared_vertex_to_new_vertex[indexPair_BC], shared_vertex_to_new_vertex[indexPair_CA] });
                }
                else
                {
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB], shared_vertex_to_new_vertex[indexPair_CA] });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_BC], mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA] });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], shared_vertex_to_new_vertex[indexPair_BC], shared_vertex_to_new_vertex[indexPair_CA] });
                }
                sliceFace_sliceIndices.Add(face.Key);
                break;
              // Only CA is long, so the face is split into (A,B,Mca) and (B,C,Mca) around the new
              // vertex Mca on CA.
              case shortEdgeMark + shortEdgeMark + longEdgeMark:
                if (faceList.Contains(face.Key))
                {
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.A, mesh_face.B, shared_vertex_to_new_vertex[indexPair_CA] });
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.B, mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA] });
                }
                else
                {
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.A, mesh_face.B, shared_vertex_to_new_vertex[indexPair_CA] });
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.B, mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA] });
                }
                sliceFace_sliceIndices.Add(face.Key);
                break;
              case shortEdgeMark + longEdgeMark + shortEdgeMark:
                if (faceList.Contains(face.Key))
                {
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.A, mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.C, mesh_face.A, shared_vertex_to_new_vertex[indexPair_BC] });
                }
                else
                {
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.A, mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.C, mesh_face.A, shared_vertex_to_new_vertex[indexPair_BC] });
                }
                sliceFace_sliceIndices.Add(face.Key);
                break;
              case longEdgeMark + shortEdgeMark + shortEdgeMark:
                if (faceList.Contains(face.Key))
                {
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.C, mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB] });
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.B, mesh_face.C, shared_vertex_to_new_vertex[indexPair_AB] });
                }
                else
                {
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.C, mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB] });
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.B, mesh_face.C, shared_vertex_to_new_vertex[indexPair_AB] });
                }
                sliceFace_sliceIndices.Add(face.Key);
                break;
              case shortEdgeMark + longEdgeMark + longEdgeMark:
                if (faceList.Contains(face.Key))
                {
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.A, mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_BC], mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA] });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_CA], mesh_face.A, shared_vertex_to_new_vertex[indexPair_BC] });
                }
                else
                {
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.A, mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_BC], mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA] });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_CA], mesh_face.A, shared_vertex_to_new_vertex[indexPair_BC] });
                }
                sliceFace_sliceIndices.Add(face.Key);
                break;
              // With AB and CA long, the pieces are the corner triangle (A,Mab,Mca) and two
              // triangles, (Mab,B,C) and (C,Mca,Mab), that fill the rest of the face.
              case longEdgeMark + shortEdgeMark + longEdgeMark:
                if (faceList.Contains(face.Key))
                {
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB], shared_vertex_to_new_vertex[indexPair_CA] });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], mesh_face.B, mesh_face.C });
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA], shared_vertex_to_new_vertex[indexPair_AB] });
                }
                else
                {
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB], shared_vertex_to_new_vertex[indexPair_CA] });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], mesh_face.B, mesh_face.C });
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.C, shared_vertex_to_new_vertex[indexPair_CA], shared_vertex_to_new_vertex[indexPair_AB] });
                }
                sliceFace_sliceIndices.Add(face.Key);
                break;
              case longEdgeMark + longEdgeMark + shortEdgeMark:
                if (faceList.Contains(face.Key))
                {
                  sliceFace_newInputIndices.Add(new List<int>() { mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB], mesh_face.C });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  sliceFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_BC], mesh_face.C, shared_vertex_to_new_vertex[indexPair_AB] });
                }
                else
                {
                  retainedFace_newInputIndices.Add(new List<int>() { mesh_face.A, shared_vertex_to_new_vertex[indexPair_AB], mesh_face.C });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_AB], mesh_face.B, shared_vertex_to_new_vertex[indexPair_BC] });
                  retainedFace_newInputIndices.Add(new List<int>() { shared_vertex_to_new_vertex[indexPair_BC], mesh_face.C, shared_vertex_to_new_vertex[indexPair_AB] });
                }
                sliceFace_sliceIndices.Add(face.Key);
                break;
              // Any pattern that matches no case is written to the command line, and its face
              // stays in the mesh.
              default:
                RhinoApp.WriteLine("message : {0}", face.Value);
                break;
            }
          }
          catch
          {
            // The face is not added to sliceFace_sliceIndices, because that Add comes after the
            // lookups, so the original face is not deleted.
            RhinoApp.WriteLine("original face : {0} - message : {1}", face.Key, face.Value);
          }
        }

        // part 2: add new faces
        newFace_sliceIndices.Clear();
        foreach (var faceIndex in sliceFace_newInputIndices)
        {
          // The index AddFace returns is kept so the caller can find the pieces of the listed
          // faces. These indices are taken before any deletion and are corrected at the end.
          int nFaceAdded = mesh.Faces.AddFace(faceIndex[0], faceIndex[1], faceIndex[2]);
          newFace_sliceIndices.Add(nFaceAdded);
        }
        // Neighbour pieces are added to the mesh but are not part of the returned list.
        foreach (var f in retainedFace_newInputIndices)
          mesh.Faces.AddFace(f[0], f[1], f[2]);

        // part 3: reset the list
        faceList = new List<int>(); ;
      }

      // part 4: delete the old faces
      mesh.Faces.DeleteFaces(sliceFace_sliceIndices);
      // Distinct makes each deleted index count once when the new indices are shifted.
      var deletedFaceIndices = sliceFace_sliceIndices.Distinct().ToList();
      for (int i = 0; i < newFace_sliceIndices.Count; i++)
      {
        int newIndex = newFace_sliceIndices[i];
        // Each deleted face below a new face moves it down by one. With faces 2 and 5 deleted, a
        // piece added at index 10 ends up at 8.
        newFace_sliceIndices[i] = newIndex - deletedFaceIndices.Count(d => d < newIndex);
      }

      // Checking things
      string message;
      // When validation fails, its log text is printed to the Rhino command line. The method still
      // returns normally.
      var this_is_valid = mesh.IsValidWithLog(out message);
      if (!this_is_valid)
      {
        RhinoApp.WriteLine(message);
        bool isOrientedc;
        bool hasNakedEdgesc;
        mesh.IsManifold(false, out isOrientedc, out hasNakedEdgesc);
      }

      // The list is empty when no listed face had a long edge.
      return newFace_sliceIndices;
    }
  }
}
