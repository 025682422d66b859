using System.Data;
using System.Linq;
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
		// The table is written as its rows' values: its own members lead back to it, which the
		// serializer cannot walk.
		return "[ResultRevisionVO] " + JsonMapper.ToJson(new { success, result = result == null ? null : result.Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray(), message, hasResult });
	}
}
