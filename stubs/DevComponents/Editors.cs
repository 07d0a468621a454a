// DevComponents DotNetBar stand-in: DevComponents.Editors.ComboItem, an item of a ComboBoxEx with a text and a tag.
namespace DevComponents.Editors
{
    /// <summary>An item of a ComboBoxEx; the box shows its Text.</summary>
    public class ComboItem
    {
        public string Text { get; set; } = string.Empty;

        public object Tag { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
