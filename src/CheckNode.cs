/// <summary>
/// Value type holding three strings; Node and Pattern default to empty.
/// </summary>
public struct CheckNode  
{
	public string Code;
	public string Node;
	public string Pattern;
	
	public CheckNode (string _Code, string _Node = "", string _Pattern = "")
	{
		Code = _Code;
		Node = _Node;
		Pattern = _Pattern;
	}
}
