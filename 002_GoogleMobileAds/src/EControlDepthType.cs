/// <summary>
/// One member, Icon, which takes the default value 0.
/// </summary>
public enum EControlDepthType
{
	Icon,
}
