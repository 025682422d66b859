namespace MagicTV.vo.request
{
	/// <summary>
	/// Envelope of a request to the content server. method stays null for the info request, which
	/// names no method.
	/// </summary>
	public class ServerRequestUpdateVO
	{
		public string method;
		public string jsonrpc = "2.0";
		public int id = 1;
		public ServerRequestParamsUpdateVO param;
	}
}
