using System;
using System.Collections.Generic;

namespace MagicTV.vo.request
{
	/// <summary>
	/// Parameters of the token and metadata requests: the common ones plus one
	/// params[metas][key]=value pair per entry of metas. The callers may hand values already
	/// URL-encoded ("1%7C2%7C3" for "1|2|3"), so each value is decoded before it is encoded once.
	/// </summary>
	public class ServerMetadataParamsVO : ServerRequestParamsUpdateVO
	{
		public List<MetadataVO> metas = new List<MetadataVO>();

		protected override void addURLParams(List<string> pairs)
		{
			base.addURLParams(pairs);
			foreach(MetadataVO meta in metas)
			{
				if(meta == null || meta.key == null || meta.value == null)
					continue;
				addPair(pairs, "params[metas][" + meta.key + "]", Uri.UnescapeDataString(meta.value));
			}
		}
	}
}
