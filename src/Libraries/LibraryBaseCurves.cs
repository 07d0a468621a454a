/*
 * Keeps in memory the BaseCurves objects stored as binary-serialized files with the Wbz extension
 * in the configured base-curve folder, and offers lookup by index, name and id. The constructor
 * creates the folder if needed and loads it; Curves loads again whenever the list is null or
 * empty, so an empty folder is rescanned on each access. Add appends and asks every curve to save
 * itself, while Remove deletes the file named after the curve and rebuilds the list from disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using EvroTra.Geometry;
using Rhino;
using Rhino.FileIO;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace EvroTra.Libraries
{
    public class LibraryBaseCurves
    {
        private List<BaseCurves> baseCurves;

        public LibraryBaseCurves()
        {
            if (!System.IO.Directory.Exists(Kernel.Settings.FolderBaseCurves))
                Directory.CreateDirectory(Kernel.Settings.FolderBaseCurves);

            bool b = Load();            
        }

        public List<BaseCurves> Curves
        {
            get
            {
                if (baseCurves == null || baseCurves.Count == 0)
                {
                    bool b = Load();
                }
                return baseCurves;
            }
        }

        private bool Load()
        {
            String[] files = System.IO.Directory.GetFiles(Kernel.Settings.FolderBaseCurves, "*" + Strings.Wbz);
            // Ordinal sorting gives the same list order on every load, which FindByIndex and the
            // first-curve fallback in FindByName rely on.
            System.Array.Sort(files, System.StringComparer.Ordinal);

            // Each load replaces the list, discarding any curves held only in memory.
            this.baseCurves = new List<BaseCurves>();

            foreach (String file in files)
            {
                if (System.IO.File.Exists(file))
                {
                    try
                    {
                        //deserializamos
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Binder = new StoredTypesBinder();
                        Object obj;
                        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            obj = bf.Deserialize(fs);
                        }

                        // A file holding another type throws here and is skipped by the handler
                        // below.
                        BaseCurves bc = (BaseCurves)obj;
                        baseCurves.Add(bc);
                    }
                    catch (Exception ex)
                    {
                        // Failures are reported on the Rhino command line and the file is left
                        // out; Load still returns true.
                        RhinoApp.WriteLine("Could not load base curve file {0}: {1}", file, ex.Message);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// retorna la base por defecto
        /// </summary>
        public BaseCurves GetDefaultBaseCurve()
        {
            // Because FindByName falls back to the first curve, this can return a curve with
            // another name; it is null only when the list is empty.
            return FindByName(Strings.Default);
        }

        public bool SaveIfIsRequired()
        {
            if (baseCurves == null)
                return false;

            foreach (BaseCurves temp in baseCurves)
            {
                // The individual save results are ignored, so the method returns true whenever the
                // list exists.
                bool b = temp.SaveIfIsRequired();
            }

            return true;
        }

        public bool NameIsAvailable(String name)
        {
            if (baseCurves != null)
            {
                foreach (BaseCurves b in baseCurves)
                {
                    if (b.Name == name)
                        return false;
                }
            }
            return true;
        }

        public BaseCurves FindByIndex(int index)
        {
            if (index > -1)
            {
                // For example, with three curves an index of 3 returns null, as does -1.
                if (index < baseCurves.Count)
                {
                    return baseCurves[index];
                }
            }
            return null;
        }

        public BaseCurves FindByName(String name)
        {
            BaseCurves bc = baseCurves.Find(delegate(BaseCurves b)
            {
                return b.Name == name;
            });

            //por si no ha encontrado un texto válido
            if (bc == null && baseCurves.Count > 0)
                return baseCurves[0];

            return bc;
        }

        public BaseCurves FindById(Guid id)
        {
            BaseCurves bc = baseCurves.Find(delegate(BaseCurves b)
            {
                return b.Id == id;
            });
            return bc;
        }

        public void Add(BaseCurves b)
        {
            baseCurves.Add(b);
            SaveIfIsRequired();
        }

        public bool Remove(BaseCurves b)
        {
            if (System.IO.Directory.Exists(Kernel.Settings.FolderBaseCurves))
            {
                // The path is built from the curve's Name, so if no file carries that name nothing
                // is deleted and false is returned.
                String path = System.IO.Path.Combine(Kernel.Settings.FolderBaseCurves, b.Name + Strings.Wbz);
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                    // Reloading from disk drops the removed curve but also any in-memory changes
                    // not yet saved.
                    Load();
                    return true;
                }
            }
            return false;
        }
    }
}
