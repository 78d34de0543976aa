/// <summary>
/// An empty type with only a parameterless public constructor.
/// </summary>
public class CGuildUserInfo : object 
{
    public CGuildUserInfo()
	{

	}

}
