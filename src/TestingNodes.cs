/*
 * Loads the user store XML from application resources. For each Block element it clones the
 * template and fills that clone's LineRenderer with the Block's Point X and Y values, in document
 * order, as a polyline at z = 0.
 */
using UnityEngine;
using System;
using System.Xml.Linq;
using System.Linq;

public class TestingNodes : MonoBehaviour
{
	private XDocument xdoc_userData;
	private string level_XML_Name = "UserStoreData.xml";
	public Transform DataPanelTemplate;

	void Start ()
	{
		xdoc_userData = XMLParser.ParseXML("Xmls/Data_xml/UserStoreData",XMLParser.FileLocation.ApplicationResource);

		var blogs = from blogTag in xdoc_userData.Descendants ("Block")
			select blogTag;

		var container = new System.Collections.Generic.List<Vector3> ();

		foreach (XElement blog in blogs) {
			var points = from blogTag in blog.Descendants ("Point")
				select blogTag;

			var temp = Instantiate (DataPanelTemplate);

			var renderer = temp.GetComponent<LineRenderer> ();

			// positionCount is set first so every index passed to SetPosition is in range.
			renderer.positionCount = points.Count ();

			var index = 0;
			foreach (var point in points) {
				// A Point that lacks an X or Y attribute throws, and so does a value that
				// float.Parse cannot read.
				renderer.SetPosition (index, new Vector3 (float.Parse (point.Attribute ("X").Value.ToString ()), float.Parse (point.Attribute ("Y").Value.ToString ()), 0));
				index++;
			}

			temp.gameObject.SetActive (true);
		}
	}
}
