namespace EvroTra.Objects
{
	/// <summary>
	/// A document object that writes its parameters in the user dictionary of its geometry.
	/// </summary>
	public interface ISave
	{
		void Save();
	}
}
