/*
 * Rewraps a TextMesh's text word by word, starting a new line before any word that pushes the
 * measured width past TextWrapWidth.
 */
using UnityEngine;

[RequireComponent (typeof(TextMesh))]
public class s_wrapText : MonoBehaviour {
	#region Members
	public float TextWrapWidth = 1;
	#endregion
		
	#region General Methods
	public void Wrap ()
	{
		// A width of 0 leaves the text unchanged.
		if (TextWrapWidth != 0)
		{
			TextMesh lMesh = GetComponent<TextMesh> ();
			Transform lTransform = transform;
			
			string[] aSpaceSeparatedText = lMesh.text.ToString ().Split (" " [0]);
			
			string lModifiedText = string.Empty;
			string lLine = string.Empty;
			int lCount = aSpaceSeparatedText.Length;
			
			for (int i = 0; i < lCount; i++)
			{
				lLine += aSpaceSeparatedText [i] + " ";
				lMesh.text = lLine;
				
				Quaternion lRotation = lTransform.rotation;
				// Width is measured with rotation reset to identity so it is the unrotated x
				// extent; the rotation is restored afterwards.
				lTransform.rotation = Quaternion.identity;
				float lMeshLength = lMesh.GetComponent<Renderer> ().bounds.size.x;
				
				lTransform.rotation = lRotation;
				
				if (lMeshLength > TextWrapWidth)
				{
					// The overflowing word starts the next line, so its width counts in that
					// line's next test.
					lLine = aSpaceSeparatedText [i] + " ";
					lModifiedText += "\n" + aSpaceSeparatedText [i] + " ";
				}
				else
				{
					lModifiedText += aSpaceSeparatedText [i] + " ";
				}
			}
			
			lMesh.text = lModifiedText;
		}
	}
	#endregion
}
