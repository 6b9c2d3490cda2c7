using UnityEngine;

/// <summary>
/// Greedy word wrap: a word moves to a new line once the line measured so far would be wider than
/// TextWrapWidth.
/// </summary>
public class WrapTextMesh : MonoBehaviour
{
	public float TextWrapWidth = 5;

	public WrapTextMesh()
	{
	}

	public void WrapText(string msg = "")
	{
		var text = GetComponent<TextMesh>();
		// An empty msg keeps the current text and re-wraps it.
		if (msg != string.Empty)
			text.text = msg;

		if (TextWrapWidth != 0)
		{
			var trans = text.transform;

			//split the sentence into individual words
			var strArray = text.text.ToString().Split(' ');

			//check each word to see if adding each new word exceeds the width of 
			//the text component
			var setText = string.Empty;
			var tempString = string.Empty;


			for (int i = 0; i < strArray.Length; i++)
			{
				//add each new word to the line to see if the text component exceeds
				//the width
				tempString += strArray[i] + " ";
				text.text = tempString; //temporairly set the text to check the width

				//reset the rotation and store it to set it back after our
				//calculation is done
				var t = trans.rotation;
				// Bounds are measured unrotated so a turned label still reports its own line width
				// on x.
				trans.rotation = Quaternion.identity;

				//checks the width of the text game object
				float width = GetComponent<Renderer>().bounds.size.x;

				trans.rotation = t; //sets the rotation back to the original

				if (width > TextWrapWidth)
				{
					//starts the measured line over with the current word
					tempString = strArray[i] + " ";

					//adds a new line character if this is not the first word on the line
					if (setText != string.Empty)
					{
						// A single word wider than the limit still gets its own line, so lines can
						// exceed the width.
						setText += '\n' + strArray[i] + " ";
					}
					else
					{
						setText += strArray[i] + " ";
					}
				}
				else
				{
					setText += strArray[i] + " ";
				}
			}

			//sets the text to the newly edited string
			text.text = setText;
		}
	}
}
