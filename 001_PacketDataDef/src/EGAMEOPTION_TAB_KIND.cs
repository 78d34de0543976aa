/// <summary>
/// Tab values follow the order listed, from 0 to 5; reordering the members renumbers the tabs.
/// </summary>
public enum EGAMEOPTION_TAB_KIND
{
	GameOption = 0,		/// 게임 설정
	GameOption2,		/// 게임 설정2
	Account,			/// 계정
	Input,				/// 입력
	Restore,			/// 보상
	PaymentLog,			/// 결재기록,
	OPTION_TAB_KIND,
	ACCOUNT_TAB_KIND,
	RESTORE_TAB_KIND,
	OPTION2_TAB_KIND,
	INPUT_TAB_KIND,
	PAYMENTLOG_TAB_KIND,
}
