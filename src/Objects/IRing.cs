namespace EvroTra.Objects
{
	/// <summary>
	/// A ring document object: its size and the region the size is given in.
	/// </summary>
	public interface IRing
	{
		string GetRegion();
		string GetSize();
	}
}
