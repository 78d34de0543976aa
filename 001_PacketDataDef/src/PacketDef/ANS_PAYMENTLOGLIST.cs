using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by PAYMENTLOG records, as many as PaymentLogNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_PAYMENTLOGLIST
	{
		public USERPACKET_HEADER Header;
		public ushort PageSize;
		public ushort PaymentLogNum;
	}
}
