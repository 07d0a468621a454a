/*
 * Loads material definition files (*.irg) from Kernel.Settings.FolderMaterials into an in-memory
 * list and ties each entry to a material in the active Rhino document. A file's family is the name
 * of the first-level subfolder it sits under. Lookups by id or name scan the list in load order
 * and return the first match. The link to Rhino is a "Guid" user string on the Rhino material that
 * holds the library material's ID. Every scan of the Rhino material table compares against that
 * string, and SetMaterialToRhinoMaterialTable is the only code here that writes it. Most failures
 * are caught and logged through Kernel.Log, then reported as false, -1 or null rather than thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Rhino;
using System.Globalization;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using EvroTra.Materials;

using RG = Rhino.Geometry;
namespace EvroTra.Libraries
{
    /// <summary>
    /// Owns the loaded material list. Each mutating method keeps the list, the .irg files and the
    /// Rhino material table in step only as far as its own body does: some touch only memory, some
    /// also touch files or the document.
    /// </summary>
    public class LibraryEvsaVanMaterials
    {
        /// <summary>
        /// In-memory library in load order (ordinal path order after LoadMaterialFiles). List
        /// indexes here are the indexes used by Item, SetMaterial and GetRhinoIndexMaterialByIndex.
        /// </summary>
        List<EvsaVanMaterial> evsaVanMaterials;
        /// <summary>
        /// First-level subfolder names of the materials folder, as found by the last
        /// LoadMaterialFiles call.
        /// </summary>
        List<string> familyNames;
        string materialFullPath;
        string[] arrayFilesPath;
        /// <summary>
        /// When false, SetMaterialToRhinoMaterialTable returns an existing tagged Rhino material
        /// unchanged. UpdateMaterial sets it to true only for the length of one call so the Rhino
        /// material is rebuilt.
        /// </summary>
        bool replaceExistingRhinoMaterial;

        public List<string> FamilyNames { get => familyNames; set => familyNames = value; }
        public string MaterialFullPath { get => materialFullPath; set => materialFullPath = value; }
        public string[] ArrayFilesPath { get => arrayFilesPath; set => arrayFilesPath = value; }
        public List<EvsaVanMaterial> EvsaVanMaterials { get => evsaVanMaterials; set => evsaVanMaterials = value; }

        #region CONSTRUCTOR

        public LibraryEvsaVanMaterials()
        {
            // LoadMaterialFiles returns before creating the list when the materials folder is
            // missing, so this assignment is what keeps the list non-null in that case.
            evsaVanMaterials = new List<EvsaVanMaterial>(); //THIS IS HERE TO AVOID EXCEPTIONS
            // Runs during construction, so file system errors are logged, not thrown, and the new
            // instance may start empty.
            LoadMaterialFiles();
        }

        #endregion CONSTRUCTOR

        #region PUBLIC METHODS

        /// <summary>
        /// Rebuilds the whole list from disk. It returns false when the folder is missing or on any
        /// exception, and true otherwise, even when no file matched a family folder.
        /// </summary>
        public bool LoadMaterialFiles()
        {
            try
            {
                if (!Directory.Exists(Kernel.Settings.FolderMaterials))
                    return false;
                if (EvsaVanMaterials == null)
                    EvsaVanMaterials = new List<EvsaVanMaterial>();
                // Clearing first makes a reload replace the list instead of appending duplicates.
                EvsaVanMaterials.Clear();
                ArrayFilesPath = Directory.GetFiles(Kernel.Settings.FolderMaterials, "*.irg", SearchOption.AllDirectories);
                // Ordinal sorting makes load order independent of the order the file system
                // returns, so name lookups with duplicate names resolve the same way on every
                // load.
                System.Array.Sort(ArrayFilesPath, System.StringComparer.Ordinal);
                List<string> list = new List<string>();
                // If SetMaterialFolders fails it logs the error and leaves the list empty. Every
                // file is then skipped below and the method still returns true.
                SetMaterialFolders(ref list);
                FamilyNames = list;
                foreach (string filename in ArrayFilesPath)
                {
                    // Keeps a file only if its path starts with root\family plus a separator.
                    // Example: root C:\Mat and file C:\Mat\Gold\Sub\a.irg give family "Gold". A
                    // file directly in C:\Mat matches no family and is dropped. The trailing
                    // separator stops "Gold" from matching C:\Mat\Gold2\b.irg.
                    EvsaVanMaterial newMaterial = list.Where(folderName => filename.StartsWith(Path.Combine(Kernel.Settings.FolderMaterials, folderName) + Path.DirectorySeparatorChar, StringComparison.Ordinal)).Select(folderName => new EvsaVanMaterial(filename, folderName)).FirstOrDefault();
                    if (newMaterial != null)
                        EvsaVanMaterials.Add(newMaterial);
                }
                return true;
            }
            catch (Exception ex)
            {
                // GetCurrentMethod inside the catch block names this method in the log entry.
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }
        /// <summary>
        /// Returns the first entry with a matching ID. On no match, material is null and the result
        /// is false.
        /// </summary>
        public bool Find(Guid id, out EvsaVanMaterial material)
        {
            material = evsaVanMaterials.FirstOrDefault(x => x.ID == id);
            return (material != null);
        }

        /// <summary>
        /// Compares with string equality, so the match is exact and case-sensitive. The first entry
        /// in load order wins.
        /// </summary>
        public bool Find(string name, out EvsaVanMaterial material)
        {
            material = null;
            foreach (EvsaVanMaterial item in evsaVanMaterials)
            {
                if (item.Name == name)
                {
                    material = item;
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Sets all Material types in a given lists.
        /// </summary>
        /// <param name="folderNamesList">list of found folders with material definitions</param>
        void SetMaterialFolders(ref List<string> folderNamesList)
        {
            // A null list returns before MaterialFullPath is updated.
            if (folderNamesList == null)
                return;
            try
            {
                folderNamesList.Clear();
                MaterialFullPath = Kernel.Settings.FolderMaterials;
                // Only immediate subdirectories are listed, as full paths.
                string[] folderNames = Directory.GetDirectories(MaterialFullPath);
                System.Array.Sort(folderNames, System.StringComparer.Ordinal);

                // Reduces each full path to its last segment. Example: "C:\Mat\Gold" has parent
                // "C:\Mat". Removing the parent leaves "\Gold", and removing separators leaves
                // "Gold".
                folderNamesList.AddRange(
                    folderNames.Select(x => new { fullPath = x, folder = Path.GetDirectoryName(x) })
                        .Select(x => x.fullPath.Replace(x.folder, ""))
                        .Select(x => x.Replace(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture),"")));
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return;
            }
        }

        /// <summary>
        /// Looks up the name "Cubic Zirconium" through GetMaterialFromName. When that fails,
        /// material is set to null here, not to the empty placeholder GetMaterialFromName hands
        /// back.
        /// </summary>
        public bool GetDefaultGemMaterial(out EvsaVanMaterial material)
        {
            Guid idDefaultMaterial = Guid.Empty;
            if (idDefaultMaterial == Guid.Empty)
            {
                if (GetMaterialFromName("Cubic Zirconium", out EvsaVanMaterial newMaterial))
                {
                    material = newMaterial;
                    return true;
                }
                else
                {
                    material = null;
                    return false;
                }
            }
            else
            {
                if (GetMaterialFromId(idDefaultMaterial, out EvsaVanMaterial newMaterial))
                {
                    material = newMaterial;
                    return true;
                }
                else
                {
                    if (GetMaterialFromName("Cubic Zirconium", out EvsaVanMaterial newMaterial2))
                    {
                        material = newMaterial2;
                        return true;
                    }
                    else
                    {
                        material = null;
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the pearl default by a fixed ID through GetMaterialFromId. Nothing is found
        /// unless a loaded file carries that ID.
        /// </summary>
        public bool GetDefaultPearlMaterial(out EvsaVanMaterial material)
        {
            Guid idDefaultMaterial = Guid.Empty;
            if (idDefaultMaterial == Guid.Empty)
            {
                Guid MaterialGuid = new Guid("9cda5bca-2b49-428a-b4bc-93998a7b07a8");
                if (GetMaterialFromId(MaterialGuid, out EvsaVanMaterial newMaterial))
                {
                    material = newMaterial;
                    return true;
                }
                else
                {
                    material = null;
                    return false;
                }
            }
            else
            {
                material = null;
                return true;
            }
        }
        /// <summary>
        /// Looks up the name "Yellow Gold" through GetMaterialFromName, with the same
        /// null-on-failure result as the gem default.
        /// </summary>
        public bool GetDefaultMetalMaterial(out EvsaVanMaterial material)
        {
            Guid idDefaultMaterial = Guid.Empty;
            if (idDefaultMaterial == Guid.Empty)
            {
                if (GetMaterialFromName("Yellow Gold", out EvsaVanMaterial newMaterial))
                {
                    material = newMaterial;
                    return true;
                }
                else
                {
                    material = null;
                    return false;
                }
            }
            else
            {
                if (GetMaterialFromId(idDefaultMaterial, out EvsaVanMaterial newMaterial))
                {
                    material = newMaterial;
                    return true;
                }
                else
                {
                    if (GetMaterialFromName("Cubic Zirconium", out EvsaVanMaterial newMaterial2))
                    {
                        material = newMaterial2;
                        return true;
                    }
                    else
                    {
                        material = null;
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Family matching is exact and case-sensitive. A null or empty family, or no matches,
        /// returns null rather than an empty array, so callers must check for null.
        /// </summary>
        public EvsaVanMaterial[] GetMaterialsByFamilyName(string familyName)
        {
            if (evsaVanMaterials == null)
                return null;
            if (string.IsNullOrEmpty(familyName))
                return null;

            List<EvsaVanMaterial> materialsList = new List<EvsaVanMaterial>();
            foreach (var mat in evsaVanMaterials)
                if (mat.Family == familyName)
                    materialsList.Add(mat);

            if (materialsList.Count == 0)
                return null;
            
            return materialsList.ToArray();
        }
        /// <summary>
        /// Returns an empty array when nothing is marked favorite. Null comes back only if the list
        /// itself is null.
        /// </summary>
        public EvsaVanMaterial[] GetFavoriteMaterials()
        {
            if (evsaVanMaterials != null)
                return evsaVanMaterials.Where(x => x.IsFavorite).ToArray();
            return null;
        }

        /// <summary>
        /// Finds the first Rhino material whose "Guid" user string equals material.ID.ToString() as
        /// text. With addIfRequired it falls back to SetMaterialToRhinoMaterialTable, which scans
        /// again and adds the material when it is absent. A null material throws inside the try
        /// block and returns -1.
        /// </summary>
        public int GetRhinoIndexMaterialByMaterial(EvsaVanMaterial material, bool addIfRequired = false)
        {
            int index = -1;
            try
            {
                //FIRST TRY TO FIND A RHINO MATERIAL WITH SOME Guid
                for (int i = 0; i < RhinoDoc.ActiveDoc.Materials.Count; i++)
                {
                    Rhino.DocObjects.Material RhinoMaterial = RhinoDoc.ActiveDoc.Materials[i];
                    if (RhinoMaterial != null)
                    {
                        // This is a text comparison, so a user string holding the same ID in
                        // another Guid format (for example upper case) does not match here.
                        string guidString = RhinoMaterial.GetUserString("Guid");
                        if (guidString == material.ID.ToString())
                            return i;
                    }
                }
                if (index == -1)
                {
                    if (addIfRequired)
                        SetMaterialToRhinoMaterialTable(material, out index);
                }
                return index;
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return -1;
            }
        }
        /// <summary>
        /// Maps a library list index to a Rhino material index. Comparing parsed Guid values,
        /// unlike the string comparison above, accepts any Guid text format.
        /// </summary>
        public int GetRhinoIndexMaterialByIndex(int index)
        {
            try
            {
                if (index > EvsaVanMaterials.Count - 1)
                    return -1;
                EvsaVanMaterial material = EvsaVanMaterials[index];
                for (int i = 0; i <= RhinoDoc.ActiveDoc.Materials.Count - 1; i++)
                {
                    Rhino.DocObjects.Material rhinoMaterial = RhinoDoc.ActiveDoc.Materials[i];
                    if (rhinoMaterial == null)
                        continue;
                    string guidString = rhinoMaterial.GetUserString("Guid");
                    if (string.IsNullOrEmpty(guidString))
                        continue;
                    // A user string that is not a valid Guid makes this constructor throw, and the
                    // catch returns -1.
                    Guid id = new Guid(guidString);
                    if (id == material.ID)
                        return i;
                }
                return -1;
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return -1;
            }
        }

        /// <summary>
        /// Checks the shared Kernel.LibraryMaterial instance, not this one. The result is true only
        /// if that instance exists and holds at least one material.
        /// </summary>
        public static bool CheckMaterials()
        {
            if (Kernel.LibraryMaterial == null)
                return false;
            if (Kernel.LibraryMaterial.EvsaVanMaterials == null)
                return false;
            if (!Kernel.LibraryMaterial.EvsaVanMaterials.Any())
                return false;
            return true;
        }

        /// <summary>
        /// SET A EVSAVAN MATERIAL TO THE ACTIVE RHINO DOCUMENT
        /// </summary>
        /// <param name="index">-1 IF CANT BE ADDED</param>
        public bool SetMaterialToRhinoMaterialTable(EvsaVanMaterial material, out int index)
        {
            try
            {
                // Assigned before any return so the out value is defined on every path, including
                // a null material.
                index = -1;
                if (material == null)
                    return false;
                MaterialTable RhinoMaterialTable = RhinoDoc.ActiveDoc.Materials;
                //FIRST TRY TO FIND A RHINO MATERIAL WITH SOME Guid
                for (int i = 0; i < RhinoMaterialTable.Count; i++)
                {
                    Rhino.DocObjects.Material RhinoMaterial = RhinoMaterialTable[i];
                    string guidString = RhinoMaterial.GetUserString("Guid");
                    if (!string.IsNullOrEmpty(guidString))
                    {
                        // The ID text is matched the same way as in
                        // GetRhinoIndexMaterialByMaterial, so both methods agree on which slot is
                        // the existing one.
                        if (guidString == material.ID.ToString())
                        {
                            index = i;
                            break;
                        }
                    }
                }

                // An existing tagged material is reused as is unless replaceExistingRhinoMaterial
                // asks for a rebuild.
                if (index != -1 && !replaceExistingRhinoMaterial)
                    return true;

                Bitmap image = material.Image;

                // Returning here keeps index at an existing slot if one was found, so a caller may
                // see false together with a valid index.
                if (image == null)
                    return false;

                // current 3DM bitmap texture management is very weird! 
                // so converted them to temporary PNG's

                string tempFolder = Kernel.Settings.FolderTemporal;
                // A fresh Guid in each name means each call writes its own file. An earlier
                // material's texture file is never overwritten.
                string fileName = Guid.NewGuid().ToString() + "-Temp.png";
                string tempFilename = Path.Combine(tempFolder, fileName);

                if (!Directory.Exists(tempFolder))
                    Directory.CreateDirectory(tempFolder);

                // The copy is saved and disposed at once, which leaves material.Image itself with
                // the material.
                Bitmap NewImage = new Bitmap(image);
                NewImage.Save(tempFilename);
                NewImage.Dispose();

                // create new material with the texture

                Rhino.DocObjects.Material rhinoTempMaterial = new Rhino.DocObjects.Material();

                if (material.Mapping == MappingType.PLANAR)
                {
                    // The same temporary PNG serves as both the bitmap texture and the environment
                    // texture.
                    bool t = rhinoTempMaterial.SetBitmapTexture(tempFilename);
                    rhinoTempMaterial.SetEnvironmentTexture(tempFilename);
                }
                else
                {
                    bool t = rhinoTempMaterial.SetBitmapTexture(tempFilename);
                    bool s = rhinoTempMaterial.SetEnvironmentTexture(tempFilename);
                }
                // The second argument lets the document's bitmap table replace an entry it already
                // has for this file.
                int indexBitmap = RhinoDoc.ActiveDoc.Bitmaps.AddBitmap(tempFilename, true);

                double tran = material.Transparency;
                rhinoTempMaterial.Transparency = tran;
                // This user string is what every lookup in this class uses to find the material
                // again. Without it the material would be added again on each call.
                rhinoTempMaterial.SetUserString("Guid", material.ID.ToString());
                Rhino.DocObjects.Material rhinoMaterialFinal = rhinoTempMaterial;

                if (index == -1)
                {
                    // No tagged material existed, so a new slot is appended and its index is
                    // reported.
                    index = RhinoMaterialTable.Add(rhinoTempMaterial);
                    return true;
                }
                else
                {
                    // Overwrites the found slot in place, so objects already using that index pick
                    // up the rebuilt material. The true argument asks for a quiet modification.
                    return RhinoMaterialTable.Modify(rhinoMaterialFinal, index, true);
                }
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                // Resets index so a caller never sees a partly assigned slot after an exception.
                index = -1;
                return false;
            }
        }
        public bool GetMaterialFromName(string name, out EvsaVanMaterial newMaterial)
        {
            // On failure the out value is a new empty EvsaVanMaterial, not null, so callers must
            // rely on the return value.
            newMaterial = new EvsaVanMaterial();
            if (string.IsNullOrEmpty(name))
                return false;
            try
            {
                for (int i = 0; i <= EvsaVanMaterials.Count - 1; i++)
                {
                    if (EvsaVanMaterials[i].Name == name)
                    {
                        newMaterial = EvsaVanMaterials[i];
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
            return false;
        }
        public bool GetMaterialFromFileName(string filename, out EvsaVanMaterial newMaterial)
        {
            newMaterial = new EvsaVanMaterial();

            return false;
        }
        /// <summary>
        /// Unlike GetMaterialFromName, a failed lookup leaves newMaterial null.
        /// </summary>
        public bool GetMaterialFromId(Guid id, out EvsaVanMaterial newMaterial)
        {
            newMaterial = null;
            try
            {
                for (int i = 0; i <= EvsaVanMaterials.Count - 1; i++)
                {
                    if (EvsaVanMaterials[i].ID == id)
                    {
                        newMaterial = EvsaVanMaterials[i];
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// On no match, id keeps whatever value the caller passed in through ref.
        /// </summary>
        public bool GetMaterialIdFromName(string name, ref Guid id)
        {
            try
            {
                for (int i = 0; i <= EvsaVanMaterials.Count - 1; i++)
                {
                    if (EvsaVanMaterials[i].Name == name)
                    {
                        id = EvsaVanMaterials[i].ID;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
            return false;
        }
        public EvsaVanMaterial Item(int index)
        {
            // Indexes past the end return null instead of throwing.
            if (index < EvsaVanMaterials.Count)
                return EvsaVanMaterials[index];
            return null;
        }
        public void SetMaterial(int index, EvsaVanMaterial material)
        {
            try
            {
                // Replaces the entry in memory only. No file is written and the Rhino material is
                // left as it is, unlike UpdateMaterial.
                if (index < EvsaVanMaterials.Count)
                    EvsaVanMaterials[index] = material;
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return;
            }
        }
        /// <summary>
        /// Replaces a loaded material with the same ID and refreshes its Rhino material, if one
        /// exists. The .irg file is not rewritten. False means the ID is not loaded, or the Rhino
        /// rebuild left no index.
        /// </summary>
        public bool UpdateMaterial(EvsaVanMaterial newMaterial)
        {
            try
            {
                int newMaterialIndex = -1;
                for (int i = 0; i <= EvsaVanMaterials.Count - 1; i++)
                {
                    // The loop keeps going after a hit, so with duplicate IDs the last entry is
                    // the one replaced.
                    if (EvsaVanMaterials[i].ID == newMaterial.ID)
                    {
                        newMaterialIndex = i;
                    }
                }
                if (newMaterialIndex == -1)
                    return false;

                EvsaVanMaterials[newMaterialIndex] = newMaterial;
                if (GetRhinoIndexMaterialByMaterial(newMaterial) > -1)
                {
                    int newMaterialRhinoIndexMaterial = 0;
                    // SetMaterialToRhinoMaterialTable catches its own exceptions, so the flag is
                    // always reset on the next line.
                    replaceExistingRhinoMaterial = true;
                    bool t = SetMaterialToRhinoMaterialTable(newMaterial, out newMaterialRhinoIndexMaterial);
                    replaceExistingRhinoMaterial = false;
                    // Only a -1 index counts as failure here. A material without an image keeps
                    // the found slot and still reports success.
                    if (newMaterialRhinoIndexMaterial == -1)
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }
        public int Count()
        {
            // Throws if the list has been set to null through the property.
            return EvsaVanMaterials.Count;
        }
        public void Clear()
        {
            // Clears memory only. The files stay on disk and come back on the next
            // LoadMaterialFiles.
            EvsaVanMaterials.Clear();
        }
        /// <summary>
        /// Invalid materials are neither listed nor saved. Valid ones are saved as
        /// root\Family\Name.irg, the layout LoadMaterialFiles reads back with Family as the folder
        /// name.
        /// </summary>
        public void Add(EvsaVanMaterial newMaterial)
        {
            if (newMaterial.IsValid)
                EvsaVanMaterials.Add(newMaterial);
            else
                return;
            // SAVE FILE TO FOLDER NAME
            string fileFullPath = Kernel.Settings.FolderMaterials;
            fileFullPath = System.IO.Path.Combine(fileFullPath, newMaterial.Family);
            fileFullPath = System.IO.Path.Combine(fileFullPath, newMaterial.Name + ".irg");
            newMaterial.Save(fileFullPath);
        }

        /// <summary>
        /// Returns true whenever File.Delete does not throw, which includes a file that was already
        /// absent.
        /// </summary>
        public bool DeleteFile(string path)
        {
            if (path == null)
                return false;
            File.Delete(path);
            return true;
        }
        /// <summary>
        /// Removes the first entry with this ID. Its file path is rebuilt from Family and Name the
        /// way Add writes it. Rhino materials tagged with the ID stay in the document.
        /// </summary>
        public bool DeleteMaterial(Guid id)
        {
            try
            {
                for (int mat = 0; mat <= EvsaVanMaterials.Count - 1; mat++)
                {
                    if (EvsaVanMaterials[mat].ID.Equals(id))
                    {
                        string fileName = System.IO.Path.Combine(Kernel.Settings.FolderMaterials, EvsaVanMaterials[mat].Family);
                        string name = EvsaVanMaterials[mat].Name + ".irg";
                        fileName = System.IO.Path.Combine(fileName, name);

                        // If the delete throws, the entry is never removed and the catch returns
                        // false.
                        DeleteFile(fileName);
                        EvsaVanMaterials.RemoveAt(mat);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever the slot exists, whatever the user string holds, so callers should
        /// check id before treating it as a library ID.
        /// </summary>
        public bool GetMaterialIdFromRhinoMaterialIndex(int indexRhinoMaterial, out string id)
        {
            id = string.Empty;
            try
            {
                if (indexRhinoMaterial > RhinoDoc.ActiveDoc.Materials.Count - 1)
                    return false;
                Rhino.DocObjects.Material material = RhinoDoc.ActiveDoc.Materials[indexRhinoMaterial];
                id = material.GetUserString("Guid");
                return true;
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }
        
        /// <summary>
        /// Ensures the material is in the Rhino table, then assigns it to each selected brep in
        /// Normal mode. The result is false when the document has no breps at all, and true even if
        /// none of them is selected.
        /// </summary>
        public bool SetEvsaVanMaterial(EvsaVanMaterial material)
        {
            try
            {
                int indexMat = GetRhinoIndexMaterialByMaterial(material);
                if (indexMat < 0)
                    if (!SetMaterialToRhinoMaterialTable(material, out indexMat))
                        return false;

                if (indexMat < 0)
                    return false;

                RhinoObject[] objects = RhinoDoc.ActiveDoc.Objects.FindByObjectType(ObjectType.Brep);

                if (objects == null || objects.Length < 1)
                    return false;

                if (indexMat >= 0)
                {
                    foreach (RhinoObject rhinoObject in objects)
                    {
                        // Hidden and locked objects are skipped even when selected.
                        if (rhinoObject.Attributes.Mode == ObjectMode.Normal)
                            if (rhinoObject.IsSelected(false) > 0)
                            {
                                using (ObjectAttributes attributes = rhinoObject.Attributes)
                                {
                                    // MaterialFromObject makes the object use this index instead
                                    // of its layer's material.
                                    attributes.MaterialIndex = indexMat;
                                    attributes.MaterialSource = ObjectMaterialSource.MaterialFromObject;
                                    // The attributes are assigned back and committed so the change
                                    // reaches the document.
                                    rhinoObject.Attributes = attributes;
                                    rhinoObject.CommitChanges();
                                }
                            }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }
        /// <summary>
        /// Assigns the material to one given object, whatever its type, mode or selection state.
        /// </summary>
        public bool SetEvsaVanMaterial(EvsaVanMaterial material, RhinoObject obj)
        {
            try
            {
                if (obj == null)
                    return false;

                int indexMat = GetRhinoIndexMaterialByMaterial(material);
                if (indexMat < 0)
                    if (!SetMaterialToRhinoMaterialTable(material, out indexMat))
                        return false;

                if (indexMat < 0)
                    return false;

                using (ObjectAttributes attributes = obj.Attributes)
                {
                    attributes.MaterialIndex = indexMat;
                    attributes.MaterialSource = ObjectMaterialSource.MaterialFromObject;
                    obj.Attributes = attributes;
                    obj.CommitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
        }
        public bool GetDensityFromId(Guid id, out double density)
        {
            // Stays 0.0 when the ID is not loaded, so the return value separates "not found" from
            // a real density of zero.
            density = 0.0;
            try
            {
                for (int i = 0; i <= EvsaVanMaterials.Count - 1; i++)
                {
                    if (EvsaVanMaterials[i].ID == id)
                    {
                        density = EvsaVanMaterials[i].Density;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Type type = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                    Kernel.Log(type.ToString(), System.Reflection.MethodBase.GetCurrentMethod().ToString(), ex);
                return false;
            }
            return false;
        }

        public string[] GetGemsMaterialsName()
        {
            // Names of gem materials in load order. Materials of every other type are left out.
            return EvsaVanMaterials.Where(a => a.Type == EvsaVanMaterialType.Gem)
                .Select(a => a.Name).ToArray();
        }
        public string[] GetMetalsMaterialsName()
        {
            // Names of metal materials in load order. Duplicate names appear as many times as they
            // were loaded.
            return EvsaVanMaterials.Where(a => a.Type == EvsaVanMaterialType.Metal)
                .Select(a => a.Name).ToArray();
        }
        #endregion PUBLIC METHODS
    }
}
