/// <summary>
/// Names data entries numbered from 0 in declaration order, with no explicit values, so inserting
/// or reordering an entry shifts every later value. Max comes right after countrydef and equals
/// 103, the count of entries before it, so a loop from 0 up to Max covers those entries only.
/// regendata (104) and the entries from dynamic_txt_begin (105) to dynamic_txt_end (111) all sit
/// past Max. The five text lists between the two markers, nametextlist (106) through
/// loadinginfolist (110), can be picked out by a range test against those markers.
/// </summary>
public enum EDATA_IN_ASSET_NAME
{
	influencedef,
	itemability,
	itemdef,
	itembox,
	itemgacha,
	itemenhance,
	itemenhancematerial,
	itemenhanceeffect,
	itemreforge,
	itemreforgeexp,
	itemcraft,
	itemcraftprice,
	itempolishing,
	itempolishingprice,
	itemmaking,
	itemmakingrecipe,
	itemmakinggroup,
	itemdecompose,
	itemalchemy,
	itemdescent,
	itemlimit,

	pointdef,
	pointuse,
	maxpointlist,

	bootydef,
	bootyexptable,
	bootyexppricetable,

	characterdef,
	characterdefault,

	monsterdef,

	npcdef,
	npcfunclist,
	npcfriendship,
	npcfriendshipInfo,
	npcfriendshipgift,
	npcfriendshipgiftamount,
	npcfriendshipreward,
	npcportal,
	fieldportaldef,

	questdef,
	questprocess,
	questreward,

	achievedef,
	achieveprocess,
	achievereward,

	skilldef,
	skillaction,
	skilllearn,
	linkskilllist,

	fielddef,
	fieldmodeldef,
	regendef,
	indundef,
	indunreward,
	indunrewardprice,
	indunclearcountreward,
	indunlevreward,
	indunclearreward,
	indunlevclearreward,
	indunregen,
	indunmission,

	transformdef,
	transformExdef,
	transformskilldef,

	guildlev,
	guildpermit,
	createguild,
	guildevent,
	guildcontrib,
	guildcontribreward,
	guildskill,
	guildboss,

	beastlevdef,
	elflevdef,
	humanlevdef,

	fighterlevdef,
	magicianlevdef,
	rangerlevdef,

	wingdef,
	wingability,

	territorydef,
	territorymateriallist,
	territoryrewardlist,

	guidedef,
	guideobjlist,

	cutscenedef,
	attenddef,
	attendrewardlist,
	invenexpanddef,

	arenaevent,
	arenaeventrankingreward,

	cashshopdef,
	cashproduct,
	cashproductitemlist,
	cashpurchaselogname,
	cashshopcategoryevent,
	cashpurchaseguiding,

	contentslimitdef,
	filterworddef,

	characterevent,
	charactereventrewardlist,
	characterexpprice,

	countrydef,

	Max,

	regendata,
	dynamic_txt_begin,

	nametextlist,
	gametextlist,
	interfacetextlist,
	errortextlist,
	loadinginfolist,
	dynamic_txt_end,
}
