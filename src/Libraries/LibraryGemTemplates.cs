/*
 * Keeps an in-memory list of gem templates loaded from the template folder named in the kernel
 * settings. The constructor and each successful Add or Remove rebuild the list by rescanning that
 * folder and its subfolders, so the list follows the files on disk after a change. Lookups by ID,
 * by name and for a default then search that list in order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;


using EvroTra.Geometry;
using EvroTra;

namespace EvroTra.Libraries
{
	public class LibraryGemTemplates
	{
		#region Members
		private List<GemTemplate> _listGemTemplate;
		#endregion

		#region Construction/ Destruction
		public LibraryGemTemplates()
		{
			_listGemTemplate = new List<GemTemplate>();
			bool refreshed = refreshGemInfo();
		}
		#endregion

		#region Properties
		public List<GemTemplate> GemTemplateList
		{
			get { return _listGemTemplate; }
			set { _listGemTemplate = value; }
		}
		#endregion

		#region Functions Private
		/// <summary>
		/// Returns false and leaves the current list untouched when the folder setting is null or
		/// the folder is missing. Otherwise it clears the list, loads every file with the template
		/// extension from all subfolders, and keeps only templates that report valid. Any exception
		/// yields false, possibly after the list was already cleared.
		/// </summary>
		private bool refreshGemInfo()
		{

			try
			{
				if (Kernel.Settings.FolderGemTemplates == null)
					return false;

				if (!Directory.Exists(Kernel.Settings.FolderGemTemplates))
				{
					return false;
				}

				GemTemplateList.Clear();
				string[] files = Directory.GetFiles(Kernel.Settings.FolderGemTemplates, "*" + GemTemplate._fileExtensionStr, SearchOption.AllDirectories);
				if (files == null)
					return false;
				// Ordinal sorting makes list order independent of the file system's enumeration
				// order, and that order decides first-match lookups and the fallback in
				// GetDefaultTemplate.
				System.Array.Sort(files, System.StringComparer.Ordinal);
				GemTemplate gTemp;
				foreach (string file in files)
				{
					gTemp = new GemTemplate(file);
					if (!gTemp.IsValid())
						continue;
					GemTemplateList.Add(gTemp);

				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion

		#region Functions Public
		/// <summary>
		/// Skips invalid entries again because the list can be replaced through the setter; the
		/// returned array keeps list order.
		/// </summary>
		public string[] GetGemNames()
		{
			List<string> names = new List<string>();

			if (GemTemplateList != null)
			{
				foreach (GemTemplate gem in GemTemplateList)
				{
					if (!gem.IsValid())
						continue;
					names.Add(gem.Name);
				}
			}
			return names.ToArray();
		}

		public bool FindByID(Guid gemGuid, out GemTemplate template)
		{
			template = null;
			foreach (GemTemplate gem in GemTemplateList)
			{
				if (gem.ID == gemGuid)
				{
					template = gem;

					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// The match ignores case and returns the first hit in list order, so with duplicate names
		/// the file that sorts earlier wins; a null or empty name returns false.
		/// </summary>
		public bool FindByName(string name, out GemTemplate template)
		{
			template = null;
			if (string.IsNullOrEmpty(name))
				return false;
			if (GemTemplateList != null)
			{
				foreach (GemTemplate gem in GemTemplateList)
				{
					if (string.Compare(gem.Name, name, true) == 0)
					{
						template = gem;
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Copies the file into the template folder under its own file name, then rescans;
		/// File.Copy without overwrite throws when that name already exists, which is caught and
		/// returned as false.
		/// </summary>
		public bool Add(string path)
		{

			try
			{

				if (string.IsNullOrEmpty(path))
					return false;

				File.Copy(path, Path.Combine(Kernel.Settings.FolderGemTemplates, Path.GetFileName(path)));

				return refreshGemInfo();
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Looks for a file named name plus the template extension anywhere below the folder,
		/// deletes only the first match returned, then rescans.
		/// </summary>
		public bool Remove(string name)
		{
			try
			{
				if (string.IsNullOrEmpty(name))
					return false;

				string[] files = Directory.GetFiles(Kernel.Settings.FolderGemTemplates, name + GemTemplate._fileExtensionStr, SearchOption.AllDirectories);
				if (files.Length == 0)
					return false;
				File.Delete(files[0]);

				return refreshGemInfo();
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Prefers the template whose name matches the brilliant-name constant; otherwise falls
		/// back to the first entry in ordinal path order, or null when the list is empty.
		/// </summary>
		public GemTemplate GetDefaultTemplate()
		{
			GemTemplate template;
			if (FindByName(GemStrings._GemBrilliant, out template))
				return template;
			if (GemTemplateList.Count == 0)
				return null;

			return GemTemplateList[0];
		}
		#endregion

	}
}
