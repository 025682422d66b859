// Stand-in for Vuforia (Vuforia.DataSet): Load reads the data set XML and makes one GameObject per <ImageTarget name="..."/>,
// named after it and holding an ImageTargetBehaviour; they stay inactive until ObjectTracker.ActivateDataSet.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
	public class DataSet
	{
		/// <summary>The image targets made by Load.</summary>
		public List<ImageTargetBehaviour> Targets { get; private set; } = new List<ImageTargetBehaviour>();

		/// <summary>The path is used as given, whatever the storage type.</summary>
		public bool Load(string path, VuforiaUnity.StorageType storageType)
		{
			XDocument xml;
			try {
				xml = XDocument.Load(path);
			} catch (Exception e) {
				Debug.LogError("Failed to load data set " + path + ": " + e.Message);
				return false;
			}
			foreach (XElement element in xml.Descendants("ImageTarget")) {
				string targetName = (string)element.Attribute("name");
				if (string.IsNullOrEmpty(targetName)) continue;
				GameObject go = new GameObject(targetName);
				Targets.Add(go.AddComponent<ImageTargetBehaviour>());
				go.SetActive(false);
			}
			return true;
		}
	}
}
