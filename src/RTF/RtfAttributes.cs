/*
 * The attributes that tell RtfWriter how a class or member of the RTF model is written: a control word
 * written after the element (RtfControlWord), a control word written before it or for a member's value
 * (RtfTag), a member that is itself an element (RtfElement), a member that only points back to an owner
 * (RtfNavigation), a class that is one control word (RtfToken), and a class written in its own group
 * (EnclosingGroup).
 */
using System;

namespace EvroTra.RTF
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal class RtfControlWordAttribute : Attribute {

		private string _name;

		internal RtfControlWordAttribute(string name) {
			_name = name;
		}

		internal string Name {
			get { return _name; }
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	internal class RtfTagAttribute : Attribute {

		private string _name = string.Empty;

		internal RtfTagAttribute() {
		}

		internal RtfTagAttribute(string name) {
			_name = name;
		}

		internal string Name {
			get { return _name; }
		}
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	internal class RtfElementAttribute : Attribute {
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	internal class RtfNavigationAttribute : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal class RtfTokenAttribute : Attribute {

		private string _name;

		internal RtfTokenAttribute(string name) {
			_name = name;
		}

		internal string Name {
			get { return _name; }
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal class EnclosingGroupAttribute : Attribute {
	}

	/// <summary>
	/// How the control word of an enum value is made: from the RtfTag of the enum member, or from the
	/// attribute's Prefix and the lower-case first letter of the member's name.
	/// </summary>
	internal enum RtfEnumConversion {
		UseAttribute,
		UseFirstChar
	}
}
