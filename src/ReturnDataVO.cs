using System.Data;
using LitJson;
/// <summary>
/// Outcome of one database call, carried as plain public fields.
/// </summary>
public class ReturnDataVO
{
	public bool success;
	public DataTable result;
	public string message;
	public bool hasResult;

	public ReturnDataVO(){}

	public override string ToString()
	{
		return "[ResultRevisionVO] " + JsonMapper.ToJson(this);
	}
}
