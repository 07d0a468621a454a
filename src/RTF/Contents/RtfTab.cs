namespace EvroTra.RTF.Contents
{
	/// <summary>
	/// A tab stop, at a position in twips from the left margin.
	/// </summary>
	public class RtfTab
	{
		private int position;

		public RtfTab(int position)
		{
			this.position = position;
		}

		[RtfTag("tx")]
		public int Position
		{
			get { return this.position; }
		}
	}
}
