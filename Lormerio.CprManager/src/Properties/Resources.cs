/*
 * Creates one ResourceManager for the embedded resource set on first use and serves the 16x16 main
 * icon from it by name, cast to Icon.
 */
namespace Lormerio.CprManager.Properties
{
	/// <summary>The program's resources (Resources.resx).</summary>
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;

		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new System.Resources.ResourceManager("Lormerio.CprManager.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static System.Drawing.Icon MainIcon_16x16
		{
			get { return (System.Drawing.Icon)ResourceManager.GetObject("MainIcon_16x16"); }
		}
	}
}
