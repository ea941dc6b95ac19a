// Stand-in for the maker's resource helper (Dravenex.Windows.Forms.ResMgr), over ResourceManager.
using System.Reflection;
using System.Resources;

namespace Dravenex.Windows.Forms
{
	public class ResMgr
	{
		private ResourceManager m_ResourceManager;

		public ResMgr(string baseName, Assembly assembly)
		{
			m_ResourceManager = new ResourceManager(baseName, assembly);
		}

		public string GetString(string name)
		{
			return m_ResourceManager.GetString(name);
		}
	}
}
