// Stand-in for the Unity engine (UnityEngine.WWWForm): form fields posted by WWW, URL-encoded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<string> _fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			_fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>The body: application/x-www-form-urlencoded.</summary>
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", _fields)); }
		}
	}
}
