/*
 * Holds one flattened XML line: its node kind, the text used for hashing in compareData, and
 * indices into the owning list that point to the parent start tag and to the matching end tag,
 * both -1 until set. It also carries the inherited id and extra change flags.
 */
using System;
using System.Xml;

namespace Dalvovia.Utilities.ChangeTracker
{
  class DiffXMLLine : DiffLine
  {
    public XmlNodeType dataType;
    public string idOfAncestorOrSelf;
    /// <summary>
    /// For end tags, this holds the index of their own start tag.
    /// </summary>
    public int parentElementIndex;
    public int endElementIndex;
    public bool modifiedcalc;
    public bool modifiedSkip;
    public string compareData;
    public bool isEmptyElement;

    internal DiffXMLLine(string s, XmlNodeType xmlNodeType, bool isEmpty)
      : base(s)
    {
      if (xmlNodeType == XmlNodeType.SignificantWhitespace)
        this.dataType = XmlNodeType.SignificantWhitespace;
      else
        this.dataType = xmlNodeType;
      this.parentElementIndex = -1;
      this.endElementIndex = -1;
      this.idOfAncestorOrSelf = "";
      this.modifiedcalc = false;
      this.isEmptyElement = isEmpty;
      this.compareData = s;
    }

    /// <summary>
    /// Lets the stored text differ from the compared text, so that ignored attributes can be left
    /// out of compareData.
    /// </summary>
    internal DiffXMLLine(string data, string compare, XmlNodeType xmlNodeType, bool isEmpty)
      : base(data)
    {
      if (xmlNodeType == XmlNodeType.SignificantWhitespace)
        this.dataType = XmlNodeType.SignificantWhitespace;
      else
        this.dataType = xmlNodeType;
      this.parentElementIndex = -1;
      this.endElementIndex = -1;
      this.idOfAncestorOrSelf = "";
      this.modifiedcalc = false;
      this.isEmptyElement = isEmpty;
      this.compareData = compare;
    }

    internal DiffXMLLine(DiffXMLLine diffXMLLine)
      : base(diffXMLLine)
    {
      this.dataType = diffXMLLine.dataType;
      this.parentElementIndex = diffXMLLine.parentElementIndex;
      this.idOfAncestorOrSelf = diffXMLLine.idOfAncestorOrSelf;
      this.endElementIndex = diffXMLLine.endElementIndex;
      this.modifiedcalc = diffXMLLine.modifiedcalc;
      this.isEmptyElement = diffXMLLine.isEmptyElement;
      this.compareData = diffXMLLine.compareData;
    }

    /// <summary>
    /// Strips the first and last characters, then a leading slash, then cuts at the first space.
    /// For example, "&lt;/para&gt;" gives "para", and "&lt;p class=\"x\"&gt;" gives "p".
    /// </summary>
    public string GetElementName()
    {
      string element = string.Empty;

      element = data.Substring(1, data.Length - 2);

      //>> Check if it is an End Element tag, if so, then remove the forward slash.

      if(element.StartsWith("/"))
        element = element.Substring(1);

      //<< Check if it is an End Element tag, if so, then remove the forward slash.

      int spaceIndex = element.IndexOf(' ');
      if (spaceIndex > 0)
        element = element.Substring(0, spaceIndex);
      return element;
    }
  }
}
