/*
 * Holds the standard request fields and turns them into a URL query string. Subclasses add their
 * own fields by overriding addURLParams, which appends name=value pairs, in order, to the list
 * that ToURLString joins.
 */
using System;
using System.Collections.Generic;

namespace MagicTV.vo.request
{
	/// <summary>
	/// Parameters every request carries. ToURLString gives them as a query string:
	/// params%5Bdevice_id%5D=...&amp;params%5Bapp%5D=... (URL-encoded params[name]=value, null fields
	/// left out).
	/// </summary>
	public class ServerRequestParamsUpdateVO
	{
		public string device_id;
		public string app;
		public string connection;
		public string revision;
		public string user_agent;

		public string ToURLString()
		{
			List<string> pairs = new List<string>();
			addURLParams(pairs);
			return string.Join("&", pairs.ToArray());
		}

		protected virtual void addURLParams(List<string> pairs)
		{
			addPair(pairs, "params[device_id]", device_id);
			addPair(pairs, "params[app]", app);
			addPair(pairs, "params[connection]", connection);
			addPair(pairs, "params[revision]", revision);
			addPair(pairs, "params[user_agent]", user_agent);
		}

		protected static void addPair(List<string> pairs, string name, string value)
		{
			// A null field is dropped, but an empty string is still sent, for example as
			// params%5Bapp%5D=.
			if(value == null)
				return;
			pairs.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value));
		}
	}
}
