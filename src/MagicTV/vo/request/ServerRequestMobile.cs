namespace MagicTV.vo.request
{
	/// <summary>
	/// Reply to the device registration: {"id": N}, the id the server gave this device (also its
	/// PIN).
	/// </summary>
	public class ServerRequestMobile
	{
		public int id;
	}
}
