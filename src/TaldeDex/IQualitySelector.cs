namespace TaldeDex
{
	public interface IQualitySelector
	{
		/// <summary>
		/// The texture variant for this device, e.g. "hd" or "sd-pvr".
		/// </summary>
		string GetGraphicsVariant();
	}
}
