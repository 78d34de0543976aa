/// <summary>
/// Which of SRAV's five key parts (g1..g5) an IAP init asks for.
/// </summary>
public enum SRAVIAPAPPKEY
{
    SRAVIAPAPPKEY_0,
    SRAVIAPAPPKEY_1,
    SRAVIAPAPPKEY_2,
    SRAVIAPAPPKEY_3,
    SRAVIAPAPPKEY_4,
}
