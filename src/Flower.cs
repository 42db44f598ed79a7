/*
 * Holds a flower's position and type, stored as XML attributes.
 */
using System.Xml;
using System.Xml.Serialization;

public class Flower
{
	[XmlAttribute("myX")]
	public float myX;
	[XmlAttribute("myY")]
	public float myY;
	[XmlAttribute("myType")]
	public int myType;

	/// <summary>
	/// Needed by XmlSerializer to create instances before filling the fields.
	/// </summary>
	public Flower()
	{
	}


	public Flower(float someX, float someY)
	{
		myX = someX;
		myY = someY;
		myType = 1;
	}

	public Flower(float someX, float someY, int someType)
	{
		myX = someX;
		myY = someY;
		myType = someType;
	}
}
