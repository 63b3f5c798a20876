/*
 * Holds an XML element as an in-memory tree that can be loaded from and saved back to System.Xml
 * nodes, with typed attribute accessors. Loading recurses: each element child becomes a new XMLTag
 * passed to AddChild. AddChild keeps the first tag of a name in _children and moves repeats into
 * _childrenList. Saving walks both maps and writes each child once. Text is kept only for leaves.
 * Float, vector and colour attributes use invariant culture, so their decimal points never clash
 * with the comma separator.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class XMLTag {

	public const char SEPARATOR = ',';

	private string _name;
	/// <summary>
	/// First child seen for each element name; later same-name children go to _childrenList.
	/// </summary>
	private Dictionary<string, XMLTag> _children = new Dictionary<string, XMLTag>();
	private Dictionary<string, string> _attributes = new Dictionary<string, string>();

	/// <summary>
	/// Per-name lists of children, filled lazily by the ChildrenList getter; a name present here is
	/// saved from its list, not from _children.
	/// </summary>
	private Dictionary<string, List<XMLTag>> _childrenList = new Dictionary<string, List<XMLTag>>();
	private string _text = string.Empty;

	public XMLTag() {}

	public XMLTag(string name) {
		_name = name;
	}

	public XMLTag(string name, string text) {
		_name = name;
		_text = text;
	}

	public XMLTag(XmlNode xmlNode): this() {
		LoadFromNode(xmlNode);
	}

	public Dictionary<string, XMLTag> Children {
		get { return _children; }
	}

	public Dictionary<string, string> Attributes {
		get { return _attributes; }
	}

	public string Text {
		get { return _text; }
		set { _text = value; }
	}

	/// <summary>
	/// Seeds a one-item list for every name in _children that has none yet, then returns the shared
	/// dictionary. Reading it therefore changes what SaveChildren iterates. E.g. children a, b and
	/// a second a give a:[a1,a2] and b:[b1].
	/// </summary>
	public Dictionary<string, List<XMLTag>> ChildrenList {
		get {
			List<string> keysList = new List<string>(_children.Keys);
			for (int i = 0; i < keysList.Count; i++) {
				string key = keysList[i];
				if (!_childrenList.ContainsKey(key)) {
					XMLTag tag = _children[key];
					List<XMLTag> list = new List<XMLTag> {tag};
					_childrenList.Add(key, list);
				}
			}
			return _childrenList;
		}
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	/// <summary>
	/// The name is overwritten, but attributes and children are added to what the tag already
	/// holds; Dictionary.Add throws if an attribute name is already present.
	/// </summary>
	public void LoadFromNode(XmlNode node) {
		_name = node.Name;
		LoadAttributes(node.Attributes);
		LoadChildren(node.ChildNodes);

		// Only leaves take text, because InnerText of an element with children would join all its
		// descendants' text.
		if (_children.Count == 0 && _childrenList.Count == 0) {
			_text = node.InnerText;
		}
	}

	protected void LoadAttributes(XmlAttributeCollection attributeCollection) {
		if (attributeCollection != null) {
			for (int i = 0; i < attributeCollection.Count; i++) {
				XmlAttribute xmlAttribute = attributeCollection[i];
				_attributes.Add(xmlAttribute.Name, xmlAttribute.Value);
			}
		}
	}

	protected void LoadChildren(XmlNodeList nodeList) {
		for (int i = 0; i < nodeList.Count; i++) {
			XmlNode xmlNode = nodeList[i];
			// Skips text, comments and other non-element nodes, plus any element that
			// isValidNodeName rejects.
			if (xmlNode.NodeType == XmlNodeType.Element && isValidNodeName(xmlNode.Name)) {
				XMLTag tag = new XMLTag(xmlNode);
				AddChild(tag);
			}
		}
	}

	protected void SaveToNode(XmlNode xmlNode, XmlDocument xmlDocument) {
		SaveAttributes(xmlNode, xmlDocument);
		SaveChildren(xmlNode, xmlDocument);

		if (_text != string.Empty && _children.Count == 0 && _childrenList.Count == 0) {
			xmlNode.InnerText = _text;
		}
	}

	protected void SaveChildren(XmlNode xmlNode, XmlDocument xmlDocument) {
		// Names that have a list are skipped here and written by the second loop, so no name is
		// written twice.
		List<string> singleKeysList = new List<string>(_children.Keys);
		for (int i = 0; i < singleKeysList.Count; i++) {
			string key = singleKeysList[i];
			if (!_childrenList.ContainsKey(key) && isValidNodeName(key)) {
				XMLTag child = _children[key];
				XmlNode childNode = xmlDocument.CreateElement(key);
				child.SaveToNode(childNode, xmlDocument);
				xmlNode.AppendChild(childNode);
			}
		}

		// Every tag in a list is written, including the first one that also sits in _children. All
		// single children come before all list children, so saved order can differ from load
		// order.
		List<string> listKeysList = new List<string>(_childrenList.Keys);
		for (int i = 0; i < listKeysList.Count; i++) {
			string key = listKeysList[i];
			if (isValidNodeName(key)) {
				List<XMLTag> childList = _childrenList[key];
				for (int j = 0; j < childList.Count; j++) {
					XMLTag child = childList[j];
					XmlNode childNode = xmlDocument.CreateElement(key);
					child.SaveToNode(childNode, xmlDocument);
					xmlNode.AppendChild(childNode);
				}
			}
		}
	}

	/// <summary>
	/// Rejects the names xml and #text, so neither is loaded or saved as a child element.
	/// </summary>
	private bool isValidNodeName(string nodeName) {
		if (nodeName != "#text" && nodeName != "xml") {
			return true;
		}

		return false;
	}

	protected void SaveAttributes(XmlNode xmlNode, XmlDocument xmlDocument) {
		List<string> keysList = new List<string>(_attributes.Keys);
		for (int i = 0; i < keysList.Count; i++) {
			string key = keysList[i];
			string value = _attributes[key];
			XmlAttribute attribute = xmlDocument.CreateAttribute(key);
			attribute.InnerText = value;
			// xmlNode.Attributes is null for non-element nodes, so xmlNode must be an element.
			xmlNode.Attributes.Append(attribute);
		}
	}

	/// <summary>
	/// The tag's Name is the dictionary key and must be non-null. A second tag with the same name
	/// goes into ChildrenList alongside the first.
	/// </summary>
	public void AddChild(XMLTag newTag) {
		if (_children.ContainsKey(newTag.Name)) {
			ChildrenList[newTag.Name].Add(newTag);
		} else {
			_children.Add(newTag.Name, newTag);
		}
	}

	/// <summary>
	/// Replaces only the _children entry; an existing list for that name keeps the old tags, and
	/// that list is what gets saved.
	/// </summary>
	public void ReplaceChild(XMLTag newTag) {
		_children[newTag.Name] = newTag;
	}

	public string GetStringAttribute(string attributeName, string defaultValue = null) {
		if (_attributes.ContainsKey(attributeName)) {

			return _attributes[attributeName];
		}
		return defaultValue;
	}

	public int GetIntAttribute(string attributeName, int defaultValue = 0) {
		if (_attributes.ContainsKey(attributeName)) {
			// A present but malformed value throws a FormatException instead of returning
			// defaultValue.
			return int.Parse(_attributes[attributeName]);
		}
		return defaultValue;
	}

	public float GetFloatAttribute(string attributeName, float defaultValue = 0.0f) {
		if (_attributes.ContainsKey(attributeName)) {
			return float.Parse(_attributes[attributeName], CultureInfo.InvariantCulture);
		}
		return defaultValue;
	}

	public bool GetBoolAttribute(string attributeName, bool defaultValue = false) {
		if (_attributes.ContainsKey(attributeName)) {
			// bool.Parse ignores letter case, so the lower-case strings from SetBoolAttribute read
			// back.
			return bool.Parse(_attributes[attributeName]);
		}
		return defaultValue;
	}

	public object GetEnumAttribute(string attributeName, object defaultValue = null) {
		if (_attributes.ContainsKey(attributeName)) {
			// The enum type comes from defaultValue, so it must be a non-null enum value whenever
			// the attribute exists. E.g. default FaceType.Default with a stored "Sad" returns
			// FaceType.Sad boxed.
			return System.Enum.Parse(defaultValue.GetType(), _attributes[attributeName]);
		}
		return defaultValue;
	}

	public Vector3 GetVectorAttribute(string attributeName, Vector3 defaultValue) {
		if (_attributes.ContainsKey(attributeName)) {
			string vectorString = _attributes[attributeName];
			string[] vectorStringParts = vectorString.Split(SEPARATOR);

			// Missing trailing parts fall back to the default's components. E.g. "1,2" with
			// default (0,0,9) gives (1,2,9).
			float x = vectorStringParts.Length > 0 ? float.Parse(vectorStringParts[0], CultureInfo.InvariantCulture) : defaultValue.x;
			float y = vectorStringParts.Length > 1 ? float.Parse(vectorStringParts[1], CultureInfo.InvariantCulture) : defaultValue.y;
			float z = vectorStringParts.Length > 2 ? float.Parse(vectorStringParts[2], CultureInfo.InvariantCulture) : defaultValue.z;

			return new Vector3(x, y, z);
		}
		return defaultValue;
	}

	public Color GetColorAttribute(string attributeName, Color defaultValue) {
		if (_attributes.ContainsKey(attributeName)) {
			string vectorString = _attributes[attributeName];
			string[] vectorStringParts = vectorString.Split(SEPARATOR);

			float r = vectorStringParts.Length > 0 ? float.Parse(vectorStringParts[0], CultureInfo.InvariantCulture) : defaultValue.r;
			float g = vectorStringParts.Length > 1 ? float.Parse(vectorStringParts[1], CultureInfo.InvariantCulture) : defaultValue.g;
			float b = vectorStringParts.Length > 2 ? float.Parse(vectorStringParts[2], CultureInfo.InvariantCulture) : defaultValue.b;
			float a = vectorStringParts.Length > 3 ? float.Parse(vectorStringParts[3], CultureInfo.InvariantCulture) : defaultValue.a;

			return new Color(r, g, b, a);
		}
		return defaultValue;
	}

	public void SetStringAttribute(string attributeName, string value) {
		_attributes[attributeName] = value;
	}

	public void SetIntAttribute(string attributeName, int value) {
		_attributes[attributeName] = value.ToString();
	}

	public void SetFloatAttribute(string attributeName, float value) {
		_attributes[attributeName] = value.ToString(CultureInfo.InvariantCulture);
	}

	public void SetBoolAttribute(string attributeName, bool value) {
		_attributes[attributeName] = value.ToString().ToLower();
	}

	public void SetEnumAttribute(string attributeName, object value) {
		_attributes[attributeName] = System.Enum.GetName(value.GetType(), value);
	}

	public void SetVectorAttribute(string attributeName, Vector3 value) {
		// E.g. (1, 2.5, 0) is stored as "1,2.5,0", the form GetVectorAttribute splits and parses.
		_attributes[attributeName] = value.x.ToString(CultureInfo.InvariantCulture)+SEPARATOR+value.y.ToString(CultureInfo.InvariantCulture)+SEPARATOR+value.z.ToString(CultureInfo.InvariantCulture);
	}

	public void SetColorAttribute(string attributeName, Color color) {
		// The r, g, b, a order matches the order GetColorAttribute reads the parts.
		_attributes[attributeName] = color.r.ToString(CultureInfo.InvariantCulture)+SEPARATOR+color.g.ToString(CultureInfo.InvariantCulture)+SEPARATOR+color.b.ToString(CultureInfo.InvariantCulture)+SEPARATOR+color.a.ToString(CultureInfo.InvariantCulture);
	}
}
