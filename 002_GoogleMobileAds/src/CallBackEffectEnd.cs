/// <summary>
/// Called when a CEffect ends, with the object given to SetEffectEndCallBack.
/// </summary>
public delegate void CallBackEffectEnd(object CallBackRtn);
