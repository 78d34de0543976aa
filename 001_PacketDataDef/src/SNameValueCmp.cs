/*
 * Generic pair holding a Name of type A and a Value of type B.
 */
using UnityEngine;

public struct SNameValueCmp<A,B>
{
	public SNameValueCmp(A name, B value)
	{
		this.Name	= name;
		this.Value	= value;
	}
	public A Name;
	public B Value;
}
