/*
 * XML-serialized record of one level's progress; name is written as an attribute and the other
 * fields as elements.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

public class Level 
{
	[XmlAttribute("name")]
	public string name = string.Empty;
	public int score;
	public bool moSlams;
	public bool allCups;
	public bool completed;
}
