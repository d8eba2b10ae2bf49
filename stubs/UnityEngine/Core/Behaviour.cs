// Stand-in for UnityEngine.Behaviour: a component that can be enabled; a MonoBehaviour gets
// OnEnable/OnDisable when the flag changes on an active object.

namespace UnityEngine
{
	public partial class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value != m_Enabled)
				{
					m_Enabled = value;
					if (this is MonoBehaviour b && b.m_Awoken)
					{
						Host.Sync(b);
					}
				}
			}
		}
	}
}
