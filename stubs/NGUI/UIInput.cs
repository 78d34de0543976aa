// Stand-in for NGUI's UIInput: a text field. Keeps its value (cut to characterLimit), shows it on
// its label, runs onChange when it changes and onSubmit on Submit() (UIInput.current set).
// The start types into it through value and submits it with Submit().
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit = 0;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;

	[System.NonSerialized] protected string mDefaultText = "";
	[System.NonSerialized] protected bool mDoInit = true;

	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			if (mDoInit) Init();
			return mValue;
		}
		set { Set(value, true); }
	}

	public string text { get { return value; } set { this.value = value; } }

	/// <summary>Whether this field has the input focus.</summary>
	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (!value)
			{
				if (selection == this) { selection = null; UICamera.selectedObject = null; UpdateLabel(); }
			}
			else
			{
				selection = this;
				UICamera.selectedObject = gameObject;
				UpdateLabel();
			}
		}
	}

	protected void Init ()
	{
		if (mDoInit && label != null)
		{
			mDoInit = false;
			mDefaultText = label.text;
			if (mValue == null) mValue = "";
			UpdateLabel();
		}
		else if (mDoInit)
		{
			mDoInit = false;
			if (mValue == null) mValue = "";
		}
	}

	protected virtual void Start ()
	{
		if (mDoInit) Init();
	}

	/// <summary>Sets the text (cut to characterLimit); a change updates the label and runs onChange when notify.</summary>
	public void Set (string value, bool notify)
	{
		if (mDoInit) Init();
		if (value == null) value = "";
		if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
		if (mValue != value)
		{
			mValue = value;
			UpdateLabel();
			if (notify) ExecuteOnChange();
		}
	}

	protected void ExecuteOnChange ()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}

	/// <summary>Runs onSubmit with UIInput.current set.</summary>
	public void Submit ()
	{
		if (NGUITools.GetActive(this))
		{
			UIInput previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onSubmit);
			}
			finally
			{
				current = previous;
			}
		}
	}

	public void RemoveFocus () { isSelected = false; }

	/// <summary>The label shows the value, or the default text when the value is empty and the field is not selected.</summary>
	public void UpdateLabel ()
	{
		if (label == null) return;
		if (mDoInit) Init();
		string text = mValue;
		if (string.IsNullOrEmpty(text) && !isSelected) text = mDefaultText;
		label.text = text;
	}

	protected virtual void OnSelect (bool isSelected) { this.isSelected = isSelected; }
}
