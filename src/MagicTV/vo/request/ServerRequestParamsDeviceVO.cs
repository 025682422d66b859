using System.Collections.Generic;

namespace MagicTV.vo.request
{
	/// <summary>
	/// Parameters of the device registration: the common ones plus params[token].
	/// </summary>
	public class ServerRequestParamsDeviceVO : ServerRequestParamsUpdateVO
	{
		public string token;

		protected override void addURLParams(List<string> pairs)
		{
			base.addURLParams(pairs);
			addPair(pairs, "params[token]", token);
		}
	}
}
