using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Keeps the last few log entries in memory and, on an exception, posts them with device info to
/// GlobalLocal.DumpUrl. Reports are rate-limited, and nothing is collected in the editor.
/// </summary>
public class CMiniDump : MonoBehaviour {

	/*******************************************************************************
	* 공용 함수
	*******************************************************************************/

	// Output info
	public bool IncludeDebugLogCalls = true;					// 디버그 로그 타입(Debug.Log)
	public bool IncludeDebugLogWarningCalls = true;				// 디버그 로그 타입(Debug.LogWarning)
	public bool IncludeDebugLogErrorCalls = true;				// 디버그 로그 타입(Debug.LogError)
	/// <summary>
	/// Cap on OutputList. The newest entry sits at index 0, so the oldest is dropped once the count
	/// goes over this.
	/// </summary>
	public int AmountOfLogCallsToDisplay = 5;					// LogString과 StackTrace 개수

	private List<string> OutputList = new List<string>();		// LogString과 StackTrace를 담을 리스트

	private StringBuilder SB = new StringBuilder();

	public void OnEnable()														// 활성화 될 때 로그 함수 실행
	{
		// This is paired with the removal in OnDisable, so a disabled object gets no log
		// callbacks.
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()															// 비활성화 될 때 로그 함수 실행 중단
	{
		Application.logMessageReceived -= HandleLog;
	}

	void HandleLog(string logString, string stackTrace, LogType logType)		// 로그 수신 처리 함수
	{
		// 에디터 일 경우 처리 안함
		if(Application.isEditor)
			return;

		// 타입에 따라 무시
		if ((logType == LogType.Log && !IncludeDebugLogCalls) ||
			(logType == LogType.Warning && !IncludeDebugLogWarningCalls) ||
			(logType == LogType.Error && !IncludeDebugLogErrorCalls))
			return;

		// 로그 문자열
		SB.Clear();
		SB.Append("---------------------------------------------------");
		SB.AppendLine();
		SB.AppendFormat("{0} at {1} s", logType.ToString(), Time.realtimeSinceStartup);
		SB.AppendLine();
		SB.Append(logString);
		SB.AppendLine();
		SB.Append(stackTrace);
		SB.AppendLine();

		// 로그 결과 리스트에 추가.
		OutputList.Insert(0, SB.ToString());		// 로그 리스트 최상단에 항목 추가

		// 로그 카운트 체크
		if (OutputList.Count > AmountOfLogCallsToDisplay) {	// 로그 리스트 갯수를 초과하면
			// Only one entry is removed per insert. Lowering the cap at runtime therefore does not
			// shrink a list that is already above it.
			OutputList.RemoveAt(OutputList.Count - 1);		// 최하단의 로그 리스트를 삭제
		}

		// 예외 처리
		if( logType == LogType.Exception ) {

			// 신고 횟수 증가
			reportsSent++;

			// With a threshold of 3, the first two exceptions are sent. The third reaches 3 and
			// starts the timeout instead of sending.
			if( reportsSent < reportAmountThreshold ) {		// 신고 횟수가 요구 신고 횟수보다 낮으면

				// 신고 쿨 타임 초기화 및 시작
				StopCoroutine("StartReportCooldown");
				// Stopping and starting by name restarts the 5 s window, so the counter resets
				// only 5 s after the latest sent report.
				StartCoroutine("StartReportCooldown");

				// 로그 전송
				StartCoroutine(SendDebugToServer());

			} else {	// 신고 횟수 초과함
				// 신고 제한 시간 초기화 및 시작
				StopCoroutine("StartReportCooldown");
				// Every exception past the limit restarts the 30 s timeout. Sending resumes only
				// after 30 s without an exception.
				StopCoroutine("StartReportTimeout");
				StartCoroutine("StartReportTimeout");
			}
		}
	}

	/*******************************************************************************
	* 신고 처리 부분
	*******************************************************************************/
	int reportAmountThreshold = 3;	// 쿨타임 전 신고 가능 횟수
	float reportTimeThreshold = 5.0f; // 신고 쿨타임 시간 (단위: 초)
	float timeout = 30.0f;		// 스팸에 걸렸을 때 신고 제한 시간(신고 횟수 보호)

	int reportsSent;			// 스팸 신고 확인을 위한 신고에 대한 카운터

	IEnumerator StartReportCooldown() {
		yield return new WaitForSeconds(reportTimeThreshold);
		reportsSent = 0;
	}

	IEnumerator StartReportTimeout() {
		yield return new WaitForSeconds(timeout);
		reportsSent = 0;
	}

	// httpPost
	IEnumerator SendDebugToServer() {
		// debug 주소 체크
		if( string.IsNullOrEmpty(GlobalLocal.DumpUrl) ) {
			yield break;
		}

		// SB can be reused here because HandleLog has already copied its entry into OutputList.
		// StartCoroutine runs this body up to its first yield before returning.
		SB.Clear();
		SB.Append("---------------------------------------------------");
		SB.AppendLine();

		if( Global.HERO != null ) {
			SB.AppendFormat("cid: {0}", Global.HERO.ObjectIdentity.m_Idx);
			SB.AppendLine();
		}

		if( !string.IsNullOrEmpty(SystemInfo.deviceModel) ) {
			SB.AppendFormat("deviceModel: {0}", SystemInfo.deviceModel);
			SB.AppendLine();
		}

		if( !string.IsNullOrEmpty(SystemInfo.deviceName) ) {
			SB.AppendFormat("deviceName: {0}", SystemInfo.deviceName);
			SB.AppendLine();
		}

		if( Global.GameMgr != null ) {
			SB.AppendFormat("StoreType: {0}", Global.GameMgr.m_StoreType);
			SB.AppendLine();
		}

		SB.Append("---------------------------------------------------");
		SB.AppendLine();

		// Entries are appended newest first.
		for( int i = 0; i < OutputList.Count; ++i ) {
			SB.Append(OutputList[i]);
		}

		WWWForm form = new WWWForm();
		form.AddField("token", "YOUR_DUMP_TOKEN"); // 토큰 보낸다

		// "cid"값이 있으면 제목에 포함
		string title;
		if( Global.HERO != null ) {
			title = string.Format("dump_Ver {0}: {1}", GlobalValue.AppVersion, Global.HERO.ObjectIdentity.m_Idx);
		}
		else {
			title = string.Format("dump_Ver {0}", GlobalValue.AppVersion);
		}
		form.AddField("title", title);
		
		form.AddField("contents", SB.ToString());

		// The request is only awaited, and its result is not read.
		WWW www = new WWW (GlobalLocal.DumpUrl, form);

		yield return www;
	}
}
