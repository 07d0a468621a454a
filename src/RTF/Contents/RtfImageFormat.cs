namespace EvroTra.RTF.Contents
{
	/// <summary>
	/// Picture formats an <see cref="RtfImage"/> can embed, each written as its RTF control word.
	/// </summary>
	[RtfEnum(RtfEnumConversion.UseAttribute)]
	public enum RtfImageFormat
	{
		[RtfTag("wmetafile8")]
		Wmf,
		[RtfTag("jpegblip")]
		Jpeg,
		[RtfTag("pngblip")]
		Png
	}
}
