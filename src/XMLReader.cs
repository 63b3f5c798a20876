/*
 * Wraps System.Xml so an XMLTag tree can be filled from, and written back to, XML text,
 * TextAssets, files or PlayerPrefs. Every load path parses into an XmlDocument with its
 * XmlResolver set to null, so external resources are not resolved, and hands the nodes to
 * LoadChildren. Every save path builds a fresh XmlDocument through SaveChildren.
 */
using System.Xml;
using System.IO;
using System.Text;
using System.Security;
using UnityEngine;

public class XMLReader : XMLTag
{
	public XMLReader()
	{
	}
	
	public XMLReader(string data)
	{
		Load(data);
	}
	
	public XMLReader(TextAsset textAsset)
	{
		Load(textAsset);
	}
	
	public void Load(TextAsset textAsset)
	{
		Load(textAsset.text);
	}
	
	public void Load(string data)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(data);
		
		LoadChildren(doc.ChildNodes);
	}
	
	public string GetXMLString ()
	{
		XmlDocument doc = new XmlDocument();
		SaveChildren(doc, doc);
		
		using (StringWriter sw = new StringWriter()) 
		{
			doc.Save(sw);
			string result = sw.GetStringBuilder().ToString();
			sw.Close();
			return result;	
		}	
	}
	
	public void SaveToFile(string filePath)
	{
		XmlDocument doc = new XmlDocument();

		SaveChildren(doc, doc);
		
		// Writes indented UTF-8 and replaces any existing file at the path.
		using (XmlTextWriter xmlWriter = new XmlTextWriter(filePath, Encoding.UTF8)) 
		{
			xmlWriter.Formatting = Formatting.Indented;
			doc.Save(xmlWriter);
			xmlWriter.Close();				
		}		
	}
					   
	public void LoadFromFile(string filePath)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(filePath);
		LoadChildren(doc.ChildNodes);		
	}
	
	public void SaveToPlayerPrefs(string key)
	{				
		string s = GetXMLString();
		PlayerPrefs.SetString(key, s);
	}
	
	public void LoadFromPlayerPrefs(string key)
	{
		// A missing key gives an empty string, which LoadXml rejects with an exception.
		string s = PlayerPrefs.GetString(key);
		
		Load(s);
	}
}
