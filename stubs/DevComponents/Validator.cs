// DevComponents DotNetBar stand-in: the DevComponents.DotNetBar.Validator components a form holds; they check nothing.
using System.ComponentModel;

namespace DevComponents.DotNetBar.Validator
{
    /// <summary>Validates the controls of a form through the validators given to it.</summary>
    public class SuperValidator : Component
    {
    }

    /// <summary>Highlights controls that fail validation.</summary>
    public class Highlighter : Component
    {
    }

    /// <summary>A validator that matches a control's text against a regular expression.</summary>
    public class RegularExpressionValidator
    {
    }
}
