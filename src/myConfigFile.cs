/*
 * Reads application settings through ConfigurationSettings.AppSettings and writes them by editing,
 * as XML, the ComicBrowser.exe.config file next to the executing assembly. Each setter loads the
 * file and either updates the first add element whose key matches or appends a new one under
 * appSettings, then saves. DeleteConfigValue removes the first match and saves only if it found
 * one.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;


namespace ComicBrowser
{
	/// <summary>
	/// myConfigFile の概要の説明です。
	/// </summary>
	public class myConfigFile
	{
		public myConfigFile()
		{
		}

		// 指定キーの引数値を数値形式(intかfloat)で返します。
		public static int GetConfigValueInt(string key)
		{
			string getvalue = ConfigurationSettings.AppSettings[key];
			// A missing key yields null, which Convert.ToInt32 turns into 0. Non-numeric text
			// throws a FormatException.
			return (Convert.ToInt32(getvalue));
		}

		public static float GetConfigValueFloat(string key)
		{
			string getvalue = ConfigurationSettings.AppSettings[key];
			return (float)(Convert.ToDouble(getvalue));
		}

		public static string GetConfigValueString(string key)
		{
			// Returns null both for a missing key and when reading the settings throws.
			try
			{
				string getvalue = ConfigurationSettings.AppSettings[key];
				return(getvalue);
			}
			catch
			{
				return(null);
			}
		}

		public static void SetConfigValue(string key,int workvalue)
		{
			bool found = false;
			Assembly sample_assembly = Assembly.GetExecutingAssembly();
			// The path is built from the assembly's location rather than the working directory, so
			// it targets the config file beside the executable.
			string filename = Path.Combine(Path.GetDirectoryName( sample_assembly.Location ), "ComicBrowser.exe.config");
			XmlDocument document = new XmlDocument();
			document.Load( filename );

			XmlNode node = document["configuration"]["appSettings"];
			// Requires the configuration/appSettings elements to exist. Children that are not add
			// elements are skipped, and only the first add with the matching key is changed.
			foreach (XmlNode sub_node in document["configuration"]["appSettings"])
			{
				if ( sub_node.Name=="add" && sub_node.Attributes.GetNamedItem("key").Value==key)
				{
					sub_node.Attributes.GetNamedItem("value").Value=workvalue.ToString();
					found = true;
					break;
				}
			}
			if (!found)
			{
				XmlElement element = document.CreateElement("add");
				element.SetAttribute("key", key);
				element.SetAttribute("value", workvalue.ToString());
				node.AppendChild( element );
			}		
			document.Save(filename);
		}

		public static void SetConfigValue(string key,float workvalue)
		{
			bool found = false;
			Assembly sample_assembly = Assembly.GetExecutingAssembly();
			string filename = Path.Combine(Path.GetDirectoryName( sample_assembly.Location ), "ComicBrowser.exe.config");
			XmlDocument document = new XmlDocument();
			document.Load( filename );

			XmlNode node = document["configuration"]["appSettings"];
			foreach (XmlNode sub_node in document["configuration"]["appSettings"])
			{
				if ( sub_node.Name=="add" && sub_node.Attributes.GetNamedItem("key").Value==key)
				{
					sub_node.Attributes.GetNamedItem("value").Value=workvalue.ToString();
					found = true;
					break;
				}
			}
			if (!found)
			{
				XmlElement element = document.CreateElement("add");
				element.SetAttribute("key", key);
				element.SetAttribute("value", workvalue.ToString());
				node.AppendChild( element );
			}		
			document.Save(filename);

		}
		public static void SetConfigValue(string key,string workvalue)
		{
			bool found = false;
			Assembly sample_assembly = Assembly.GetExecutingAssembly();
			string filename = Path.Combine(Path.GetDirectoryName( sample_assembly.Location ), "ComicBrowser.exe.config");
			XmlDocument document = new XmlDocument();
			document.Load( filename );

			XmlNode node = document["configuration"]["appSettings"];
			foreach (XmlNode sub_node in document["configuration"]["appSettings"])
			{
				if ( sub_node.Name=="add" && sub_node.Attributes.GetNamedItem("key").Value==key)
				{
					sub_node.Attributes.GetNamedItem("value").Value=workvalue;
					found = true;
					break;
				}
			}
			if (!found)
			{
				XmlElement element = document.CreateElement("add");
				element.SetAttribute("key", key);
				element.SetAttribute("value", workvalue);
				node.AppendChild( element );
			}		
			document.Save(filename);
		}




		public static void DeleteConfigValue(string key)
		{
			bool found = false;
			Assembly sample_assembly = Assembly.GetExecutingAssembly();
			string filename = Path.Combine(Path.GetDirectoryName( sample_assembly.Location ), "ComicBrowser.exe.config");
			XmlDocument document = new XmlDocument();
			document.Load( filename );

			XmlNode node = document["configuration"]["appSettings"];
			foreach (XmlNode sub_node in document["configuration"]["appSettings"])
			{
				if ( sub_node.Name=="add" && sub_node.Attributes.GetNamedItem("key").Value==key)
				{
					// The break right after removing the node keeps the loop from continuing over
					// the changed child list.
					document["configuration"]["appSettings"].RemoveChild( sub_node );
					found = true;
					break;
				}
			}
			// The file is left untouched when the key was absent.
			if(found == true)
				document.Save(filename);
		}
	}
}
