/// <summary>
/// Placeholder for a tool type that has no behaviour yet: touches do nothing.
/// ToolManager.GetUnimplementedToolTypes reports its type.
/// </summary>
public class ToolEmpty : Tool
{
	public override void Action(ToolAction action)
	{
	}
}
