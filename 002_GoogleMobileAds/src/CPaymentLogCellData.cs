/*
 * Grid cell holding one payment log entry and its options window; Index reads 0.
 */
using UnityEngine;

public class CPaymentLogCellData : IReuseCellData
{
public PacketDataDef.PAYMENTLOG       m_PaymentLog;
public CGameOptionWindow              m_Win;

public int        Index
{
get         { return 0; }
set         {}
}
}
