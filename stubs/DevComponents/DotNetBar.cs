// DevComponents DotNetBar stand-in: the styled label, button and style manager of DevComponents.DotNetBar,
// each a thin subclass of the Windows Forms part it stands for.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Corner shape of a styled element.</summary>
    public enum eCornerType
    {
        Inherit,
        Square,
        Rounded,
        Diagonal
    }

    /// <summary>The style of a control's background or border: a style class name and a corner shape.</summary>
    public class ElementStyle
    {
        public string Class { get; set; } = string.Empty;

        public eCornerType CornerType { get; set; }
    }

    /// <summary>Sets the look of the DotNetBar controls of a form; here it holds nothing.</summary>
    public class StyleManager : Component
    {
        public StyleManager()
        {
        }

        public StyleManager(IContainer container)
        {
            container.Add(this);
        }
    }

    /// <summary>A label with a background style.</summary>
    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    /// <summary>A push button.</summary>
    public class ButtonX : Button
    {
    }
}
