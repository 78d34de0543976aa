/// <summary>
/// Kind of message box; each kind uses its own layout.
/// </summary>
public enum EMsgBox
{
    MSG,
    CUSTOM,
    TEXT,
    NUMBER,
    TIME,
    CASHSHOP,
    EDIT,
    EDITCHECK,
    CHECKBOX,
}

public enum ETEXT_INTERFACE
{
    /// <summary>
    /// Both members share 120000, so they are equal and ToString or Enum.GetName cannot tell them
    /// apart.
    /// </summary>
    ITEM_TYPE = 120000,
    ITEM_SUBTYPE = 120000,

    NPC_MAIN_BTN = 1400,
}
