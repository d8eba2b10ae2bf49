using UnityEngine;

namespace RenviRel.Management.Tutorials
{
	/// <summary>
	/// A tutorial, as the TutorialManager reports it started or stopped.
	/// </summary>
	public class Tutorial : MonoBehaviour
	{
	}
}
