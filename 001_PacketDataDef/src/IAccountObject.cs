/*
 * Account contract: init, sign-in reporting a bool and string, sign-out, destroy, nullable user
 * info.
 */
using System;

public interface IAccountObject  {

	void Initprocess();
	void SignInProcess(Action<bool, string> SignInCall);
	void SignOutProcess();
	void DestroyProcess();
	UserInfo? GetUserInfo();
}
