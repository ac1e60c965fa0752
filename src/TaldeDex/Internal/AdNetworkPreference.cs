/*
 * Serializable entry naming one ad network and whether a placement may use it; AdPlacement keeps
 * an ordered list of these.
 */
using System;

namespace TaldeDex.Internal
{
	/// <summary>
	/// One entry of a placement's ordered list of networks.
	/// </summary>
	[Serializable]
	public class AdNetworkPreference
	{
		public string name;
		/// <summary>
		/// The parameterless constructor leaves an entry enabled.
		/// </summary>
		public bool enabled = true;

		public AdNetworkPreference()
		{
		}

		public AdNetworkPreference(string name, bool enabled)
		{
			this.name = name;
			this.enabled = enabled;
		}

		public string GetName()
		{
			return name;
		}

		public bool IsEnabled()
		{
			return enabled;
		}

		public override string ToString()
		{
			return "[ AdNetworkPreference name = " + name + ", enabled = " + enabled + " ]";
		}
	}
}
