/*
 * Keeps an in-memory list of profile template curves loaded from the profile folder named in the
 * kernel settings. VerifyProfilesFolder rebuilds the list from scratch by loading every file with
 * the profile extension. It runs on construction and whenever the list is found null. Add appends
 * a valid profile and then saves, and saving writes only profiles whose file does not exist yet.
 * Remove deletes a profile's file from disk and reloads the whole folder.
 */
namespace EvroTra.Libraries
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using EvroTra.Geometry;

    public class LibraryProfiles
    {
        private List<ProfileTemplateCurve> profiles = null;

        public LibraryProfiles()
        {
            VerifyProfilesFolder();
        }

        /// <summary>
        /// Reading reloads from disk when the list has been set to null. Setting replaces the list
        /// without touching disk.
        /// </summary>
        public List<ProfileTemplateCurve> Profiles { get { if (this.profiles == null) VerifyProfilesFolder(); return profiles; } set { this.profiles = value; } }

        public bool Add(ProfileTemplateCurve profile)
        {
            if (this.profiles == null) VerifyProfilesFolder();
            // An invalid profile is neither listed nor saved, and Add returns false.
            if (profile.IsValid())
            {
                if(this.profiles != null)
                    this.profiles.Add(profile);

                return Save();
            }
            return false;
        }

        private bool VerifyProfilesFolder()
        {
            // Always starts a new list, so a reload drops any profile that is only in memory
            // because its file was never written.
            this.profiles = new List<ProfileTemplateCurve>();

            // A missing folder leaves an empty list, and the method still returns true.
            if (Directory.Exists(Kernel.Settings.FolderProfiles))
            {
                string[] files = Directory.GetFiles(Kernel.Settings.FolderProfiles, "*." + ProfileTemplateCurve.EXTENTION);
                System.Array.Sort(files, System.StringComparer.Ordinal);
                ProfileTemplateCurve profile;
                foreach (string file in files)
                {
                    try
                    {
                        profile = new ProfileTemplateCurve(file);

                        this.profiles.Add(profile);
                    }
                    catch
                    {
                        // A file that throws while loading is skipped, so the remaining files
                        // still load.
                        continue;
                    }                    
                }
            }

            return true;
        }

        public bool Save()
        {
            if (this.profiles == null)
                return true;

            try
            {
                int index = 1;
                foreach (ProfileTemplateCurve profile in Profiles)
                {
                    // Profiles whose file already exists are not rewritten, so changes to a
                    // profile already on disk are not written by this method.
                    if (!File.Exists(profile.GetFullPathName()))
                    {
                        profile.Save();
                    }
                    index++;
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception stops the loop. It is logged with the declaring type and method
                // names, and the method returns false.
                Kernel.Log(MethodBase.GetCurrentMethod().DeclaringType.ToString(), MethodBase.GetCurrentMethod().ToString(), e);
                return false;
            }
        }

        public ProfileTemplateCurve FindByName(string name)
        {
            // Matches by exact, case-sensitive name and returns the first match, or null if there
            // is none.
            ProfileTemplateCurve profileFound = Profiles.Find(delegate(ProfileTemplateCurve p)
                {
                    return p.Name == name;
                });
            
            if (profileFound == null)
                return null;

            return profileFound;
        }

        public bool Remove(string name)
        {
            if (String.IsNullOrEmpty(name))
                return false;

            ProfileTemplateCurve profileFound = FindByName(name);
            if (profileFound == null)
                return false;

            string file = profileFound.GetFullPathName();

            // If the file is already gone, the list is left unchanged and false is returned. After
            // a delete, the list is rebuilt from disk, which also drops the removed profile.
            if (File.Exists(file))
            {
                File.Delete(file);
                return VerifyProfilesFolder();
            }

            return false;
        }

        public static /*This method has to be public, so VB scripts can use it*/
        bool CheckProfiles()
        {
            // Returns true only when the kernel's library exists and holds at least one profile.
            // Reading Profiles here may reload the list from disk.
            if (Kernel.LibraryProfiles == null)
                return false;

            if (Kernel.LibraryProfiles.Profiles == null)
                return false;

            if (!Kernel.LibraryProfiles.Profiles.Any())
                return false;

            return true;
        }
    }
}
