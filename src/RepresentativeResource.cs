namespace EvroTra
{
    /// <summary>
    /// Pictures that stand for the objects.
    /// </summary>
    internal static class RepresentativeResource
    {
        internal static System.Drawing.Bitmap TagIDGemInfo
        {
            get { return Annotations.UiResources.TagIDGemInfo; }
        }
    }
}
