 /// <summary>
 /// Five dialog outcomes, implicitly numbered 0 (YES) to 4 (DECLINED).
 /// </summary>
 public enum IOSDialogResult {
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
}
