using UnityEngine;

namespace ZalvaTor.Tools
{
	/// <summary>
	/// Sets the text of the TextMesh beside it.
	/// </summary>
	[RequireComponent(typeof(TextMesh))]
	public class TextMeshExtender : MonoBehaviour
	{
		public string Text
		{
			get { return GetComponent<TextMesh>().text; }
			set { GetComponent<TextMesh>().text = value; }
		}
	}
}
