public enum EInvenTory
{
	Charm,
	Costume_Hair,
	Costume_Face,
	Costume_Weapon,
	Costume_Wing,
	Costume_Tail,
	Costume_Aura,
}
