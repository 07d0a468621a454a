/*
 * String keys for user-dictionary entries: class name, mother ID, and prong and millgrain data.
 * HeadObject.Save uses classname and motherID.
 */
namespace EvroTra.Objects
{
	/// <summary>
	/// Keys of the user dictionaries of the document objects.
	/// </summary>
	public static class ObjectKeys
	{
		public const string classname = "classname";
		public const string motherID = "motherID";
		public const string type_Prong = "Prong";
		public const string prongParameters = "prongParameters";
		public const string type_Millgrain = "Millgrain";
		public const string millgrainSphereRadius = "millgrainSphereRadius";
		public const string millgrainOverlapping = "millgrainOverlapping";
		public const string millgrainAdjust = "millgrainAdjust";
		public const string millgrainCurve = "millgrainCurve";
	}
}
