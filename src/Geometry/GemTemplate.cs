using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Rhino.Geometry;

namespace EvroTra.Geometry
{
	/// <summary>
	/// A cut of gem, read from a text file of the gem templates folder:
	/// <code>
	/// Name Brilliant
	/// Id 6f1d3c52-...
	/// Sizes 1 1 0.162 0.03 0.431       default XGirdle YGirdle ZCrown ZGirdle ZPavillion
	/// Outline 0.5 0                    girdle points in a unit box, counterclockwise, the first one on +X
	/// Crown 0.8 0.5 1                  facet rings above the girdle: scale of the outline, height (part of ZCrown),
	/// Pavillion 0.5 0.6 1              1 if its points stand between the girdle points; rings below: depth (part of ZPavillion)
	/// </code>
	/// The crown closes on the table centre at the full height, the pavillion on the culet at the full depth.
	/// </summary>
	[Serializable]
	public class GemTemplate
	{
		[Serializable]
		public class FacetRing
		{
			public double Scale;
			public double Height;
			public bool Offset;
		}

		public static string _fileExtensionStr = ".gem";

		private string _name;
		private Guid _id;
		private GemSize _defaultSizes;
		private List<Point2d> _outline = new List<Point2d>();
		private List<FacetRing> _crown = new List<FacetRing>();
		private List<FacetRing> _pavillion = new List<FacetRing>();

		public GemTemplate(string path)
		{
			try
			{
				foreach (string line in File.ReadAllLines(path))
				{
					string[] words = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length < 2)
						continue;
					string value = words[1].Trim();
					double[] numbers;
					switch (words[0])
					{
						case "Name":
							_name = value;
							break;
						case "Id":
							_id = new Guid(value);
							break;
						case "Sizes":
							numbers = ToNumbers(value);
							_defaultSizes = new GemSize(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4]);
							break;
						case "Outline":
							numbers = ToNumbers(value);
							_outline.Add(new Point2d(numbers[0], numbers[1]));
							break;
						case "Crown":
							numbers = ToNumbers(value);
							_crown.Add(new FacetRing { Scale = numbers[0], Height = numbers[1], Offset = numbers[2] != 0 });
							break;
						case "Pavillion":
							numbers = ToNumbers(value);
							_pavillion.Add(new FacetRing { Scale = numbers[0], Height = numbers[1], Offset = numbers[2] != 0 });
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Kernel.Log(GetType().ToString(), path, ex);
				_id = Guid.Empty;
			}
		}

		public string Name
		{
			get { return _name; }
		}

		public Guid ID
		{
			get { return _id; }
		}

		public List<Point2d> Outline
		{
			get { return _outline; }
		}

		public List<FacetRing> Crown
		{
			get { return _crown; }
		}

		public List<FacetRing> Pavillion
		{
			get { return _pavillion; }
		}

		public bool IsValid()
		{
			return !string.IsNullOrEmpty(_name) && _id != Guid.Empty && _defaultSizes != null && _outline.Count > 2;
		}

		public bool GetDefaultSizes(out GemSize size)
		{
			size = _defaultSizes == null ? null : _defaultSizes.Duplicate();
			return size != null;
		}

		private static double[] ToNumbers(string text)
		{
			return Array.ConvertAll(text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries), word => double.Parse(word, CultureInfo.InvariantCulture));
		}
	}
}
