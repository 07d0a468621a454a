/*
 * Tags an enum, at most once, with a conversion mode and an optional prefix that is empty by
 * default.
 */
using System;

namespace EvroTra.RTF
{
	[AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
	internal class RtfEnumAttribute : Attribute {

		private RtfEnumConversion _conversion;
		private string _prefix = string.Empty;

		internal RtfEnumAttribute(RtfEnumConversion conversion) {
			_conversion = conversion;
		}

		internal RtfEnumConversion Conversion {
			get { return _conversion; }
		}

		public string Prefix {
			get { return _prefix; }
			set { _prefix = value; }
		}
	}


}
