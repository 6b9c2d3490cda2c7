using UnityEngine;

/*
 * This is just a small script to find out no of stones available in every level
 * */
 using System.Xml.Linq;
using System.Linq;
 
public class findStone : MonoBehaviour {
	int stonecount=0;
	// Use this for initialization
	void Start () {
		XDocument document = new XDocument();
		// Reads Level-1 through Level-55.
		for(int i=1;i<56;i++)
		{
		document = XDocument.Parse(Resources.Load("Xmls/Levels/Level-"+i).ToString());
		var readvalue = from blogTag in document.Descendants("BlockTag")
					   select blogTag;
		foreach (XElement element in readvalue)
		{
			// BlockTag text is comma-separated type codes.
			string[] blockType=element.Value.Split(',');
			foreach(string type in blockType)
			{
				// Types 9-11 and 27-29 add two stones; 12-14 and 30-32 add one; others add none.
				if(type=="9" || type=="10" || type=="11" || type=="27" || type=="28" || type=="29")
				{
					stonecount=stonecount+2;	
				}
				else if(type=="12" || type=="13" || type=="14" || type=="30" || type=="31" || type=="32")
				{
					stonecount=stonecount+1;	
				}
			}
		}
		}
	}
}
