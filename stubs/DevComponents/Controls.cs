// DevComponents DotNetBar stand-in: the DevComponents.DotNetBar.Controls text box, combo box, group panel and
// progress bar, each a thin subclass of the Windows Forms control it stands for.
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>A text box with a border style and a watermark text (shown by DotNetBar while the box is empty).</summary>
    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();

        public string WatermarkText { get; set; } = string.Empty;
    }

    /// <summary>A combo box; its items are ComboItems.</summary>
    public class ComboBoxEx : ComboBox
    {
    }

    /// <summary>A panel with a caption around a group of controls.</summary>
    public class GroupPanel : GroupBox
    {
    }

    /// <summary>A progress bar with a background style.</summary>
    public class ProgressBarX : ProgressBar
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }
}
