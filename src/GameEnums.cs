/// <summary>
/// Defines the game's shared enumerations: achievement kinds and states, map areas and provinces,
/// card attributes, quiz categories and results, sort options, sprite types and network message
/// actions. Some members carry attributes that hold Japanese display text or sprite resource folder
/// paths. Zero is mostly a placeholder or an all-items member, and negative values mark special
/// groups.
/// </summary>
public enum EnumAchievementKind
{
	DAMI = 0,
	DAILY = 1,
	WEEKLY = 2,
	MONTHLY = 3,
	ONCE = 4,
}

/// <summary>
/// Values rise from CLOSE through GET, so a numeric comparison such as state &gt;= CLEAR ranks
/// progress; CLOSE is the only negative one.
/// </summary>
public enum EnumAchievementState
{
	CLOSE = -1,
	UNCLEAR = 0,
	CLEAR = 1,
	GET = 2,
}

public enum EnumArea
{
	/// <summary>
	/// Extra and Other share their numbers with EnumProvince.Extra and EnumProvince.Other, but
	/// Event, Fukubiki and Color do not: Event is 12 here and -3 there, so an int cast between the
	/// two enums matches only for those two.
	/// </summary>
	Extra = -2,
	Other = -1,
	Dami = 0,
	Kanto = 1,
	Kinki = 2,
	Chubu = 3,
	Tohoku = 4,
	Chugoku = 5,
	Shikoku = 6,
	Kyushu = 7,
	Okinawa = 8,
	Hokkaido = 9,
	Ogasawara = 10,
	Fonetic = 11,
	Event = 12,
	Fukubiki = 13,
	Color = 14,
	Ema_World = 15,
}

public enum EnumAttribute
{
	Dami = 0,
	Fire = 1,
	Water = 2,
	Wind = 3,
	/// <summary>
	/// The mixed attributes are plain values, not bit flags: Fire | Water gives 1 | 2 = 3, which is
	/// Wind, not FireWater (4), so pick the member rather than OR-ing.
	/// </summary>
	FireWater = 4,
	WaterWind = 5,
	WindFire = 6,
	FireWaterWind = 7,
}

public enum EnumBattleState
{
	Dami = 0,
	Clear = 1,
	GameOver = 2,
}

public enum EnumCategory
{
	All = 0,
	Word = 1,
	Grammer = 2,
	Pronunciation = 3,
	Center = 4,
	ToeicWord = 5,
	DailyQuestion = 6,
	Normal = 7,
	CookieChallenge = 8,
}

public enum EnumEvent
{
	All = 0,
	RK = 1,
	CenterOnly = 2,
	EnglishOnly = 3,
	TOEICWORD = 4,
	REVIEW = 5,
}

public enum EnumLogSortType
{
	WRONG = 0,
	CORRECT = 1,
	NOTYET = 2,
	/// <summary>
	/// ALL is 3 here, while the All members of EnumCategory, EnumEvent and EnumMark are 0, so
	/// default(EnumLogSortType) is WRONG, not ALL.
	/// </summary>
	ALL = 3,
}

public enum EnumMark
{
	All = 0,
	Master = 1,
	Star = 2,
	Review = 3,
	UnMaster = 4,
}

public enum EnumPresentType
{
	Dami = 0,
	Chocolate = 1,
	Cookie = 2,
	Gold = 3,
	Card = 4,
	LotteryTicket = 5,
}

public enum EnumProvince
{
	Color = -5,
	Fukubiki = -4,
	Event = -3,
	Extra = -2,
	Other = -1,
	/// <summary>
	/// Dami, All and NoProvince share the value 0, so they compare equal and Enum.ToString on 0 may
	/// return any of the three names.
	/// </summary>
	Dami = 0,
	All = 0,
	NoProvince = 0,
	Tokyo = 1,
	Saitama = 2,
	Tochigi = 3,
	Kanagawa = 4,
	Tiba = 5,
	Ibaragi = 6,
	Gunma = 7,
	ShinjukuGyoen = 8,
	Yumenoshima = 9,
	Titi = 10,
	Osaka = 11,
	Nara = 12,
	Haha = 13,
	Shiga = 14,
	Hyogo = 15,
	Wakayama = 16,
	Okinotorishima = 17,
	Mie = 18,
	Kyoto = 19,
	Fukuoka = 20,
	Saga = 21,
	Nagasaki = 22,
	Kumamoto = 23,
	Oita = 24,
	Miyazaki = 25,
	Kagoshima = 26,
	Fukushima = 27,
	Yamagata = 28,
	Akita = 29,
	Weekly = 30,
	Aomori = 31,
	Iwate = 32,
	Miyagi = 33,
	Hiroshima = 34,
	Yamaguchi = 35,
	Okayama = 36,
	Tottori = 37,
	Shimane = 38,
	Aichi = 39,
	Shizuoka = 40,
	Yamanashi = 41,
	Nagano = 42,
	Gifu = 43,
	Fukui = 44,
	Ishikawa = 45,
	Toyama = 46,
	Niigata = 47,
	Phonetic1 = 48,
	Phonetic2 = 49,
	Tokushima = 50,
	Phonetic3 = 51,
	Phonetic4 = 52,
	Kagawa = 53,
	Ehime = 54,
	Phonetic5 = 55,
	Kouchi = 56,
	Okinawa = 57,
	Nankyokusei = 58,
	Hokkaido = 59,
	Hokkyokusei = 60,
	Wakkanai = 61,
	AztecIntiChi = 62,
	Bahamut = 63,
	Corridor = 64,
	GalapagosIsland = 65,
	KANTO_SAITAMA_URA = 66,
	KANTO_KANAGAWA_URA = 67,
	TYUBU_FUKUI_URA = 68,
	TYUBU_GIFU_URA = 69,
	TYUBU_WAKAYAMA_URA = 70,
}

public enum EnumQuestionTitle
{
	Dami = 0,
	/// <summary>
	/// Each attribute stores the Japanese instruction text for its title; Dami has none, so a
	/// reflection lookup on it finds no attribute.
	/// </summary>
	[AttributeShowView("類義語を選びなさい。")]
	Word1 = 1,
	[AttributeShowView("問題文全体の意味と同様の英語を選びなさい。")]
	Word2 = 2,
	[AttributeShowView("＿内に当てはまる適切な語句を選びなさい。")]
	Word3 = 3,
	[AttributeShowView("日本語と同様の適切な語句を選びなさい。")]
	Word4 = 4,
	[AttributeShowView("対義語を選びなさい。")]
	Word5 = 5,
	[AttributeShowView("文章中から誤ったものを選びなさい。")]
	Word6 = 6,
	[AttributeShowView("この文に対応する応答を選びなさい。")]
	Word7 = 7,
	[AttributeShowView("英語と同様の適切な語句を選びなさい。")]
	Word8 = 8,
}

public enum EnumQuestionType
{
	Dami = 0,
	[AttributeShowView("名詞")]
	Noun = 1,
	[AttributeShowView("動詞")]
	Verb = 2,
	[AttributeShowView("形容詞")]
	Adjective = 3,
	[AttributeShowView("副詞")]
	Adverb = 4,
	[AttributeShowView("文法")]
	Grammar = 5,
	[AttributeShowView("発音")]
	Pronunciation = 6,
	[AttributeShowView("TOEIC単語")]
	ToeicWord = 7,
}

public enum EnumQuizeResult
{
	NotYet = 0,
	DoubleCircle = 1,
	Correct = 2,
	Wrong = 3,
	Pass = 4,
	TimeOver = 5,
}

public enum EnumReviewType
{
	Latest = 0,
	OneDay = 1,
	OneWeek = 2,
}

public enum EnumSort
{
	Asc = 0,
	Desc = 1,
}

public enum EnumSortType
{
	TimeSort = 0,
	ShowCountSort = 1,
	CorrectCountSort = 2,
	WrongCountSort = 3,
	ABCSort = 4,
}

public enum EnumSpriteType
{
	Attribute = 0,
	CardBack1 = 1,
	CardBack2 = 2,
	CardBack3 = 3,
	CardBack4 = 4,
	CardBack5 = 5,
	CardBack6 = 6,
	CardBack7 = 7,
	CardCount = 8,
	CardFrame1 = 9,
	CardFrame2 = 10,
	CardFrame3 = 11,
	CardFrame4 = 12,
	CardFrame5 = 13,
	GenreBack = 14,
	IconBack = 15,
	IconFrame = 16,
	IconRare = 17,
	GachaRare = 18,
	ResultMack = 19,
	SelectionNo = 20,
	Other = 21,
	/// <summary>
	/// Only members from Icon onward carry a resource folder path; the members numbered 0 to 21
	/// have no AttributeResourcesPass.
	/// </summary>
	[AttributeResourcesPass("/sprite/icon/")]
	Icon = 22,
	[AttributeResourcesPass("/sprite/card/")]
	Card = 23,
	[AttributeResourcesPass("/sprite/shape/")]
	Shape = 24,
	[AttributeResourcesPass("/sprite/fase/")]
	Fase = 25,
	[AttributeResourcesPass("/sprite/storyback/")]
	StoryBack = 26,
	[AttributeResourcesPass("/sprite/explore/")]
	Explore = 27,
	[AttributeResourcesPass("/sprite/help/")]
	HelpContent = 28,
	[AttributeResourcesPass("/sprite/stamp/")]
	Stamp = 29,
	[AttributeResourcesPass("/sprite/gacha/")]
	Gacha = 30,
	[AttributeResourcesPass("/sprite/fukubiki/")]
	Fukubiki = 31,
}

public enum EnumStageState
{
	Close = 0,
	Open = 1,
	Clear = 2,
}

public enum EnumTag
{
	Story = 0,
	Area = 1,
	Province = 2,
	Stage = 3,
	StorySetting = 4,
	PRE_KEY_PHASE_STAGE = 5,
}

/// <summary>
/// The TG-prefixed members 22 to 39 repeat most of the earlier names in a different order, so no
/// fixed offset maps one set to the other: GetMasterClientToS 19 becomes 22, GetQuestionToS 4
/// becomes 24. The first four members have no TG counterpart.
/// </summary>
public enum MoEnumAction
{
	SendStartToS = 0,
	NotifyReadyToC = 1,
	NotifyBackToS = 2,
	NotifyStartToC = 3,
	GetQuestionToS = 4,
	SendAnswerToS = 5,
	NotifySelectionToC = 6,
	SendMessageToS = 7,
	NotifyMessageToC = 8,
	GetResultToS = 9,
	SendTargetToS = 10,
	NotifyTargetToC = 11,
	SendTimeUpToC = 12,
	SendQuizeStartToS = 13,
	SendSkillFireToS = 14,
	NotifySkillFireToC = 15,
	SendSkillRemoveToS = 16,
	NotifySkillRemoveToC = 17,
	NotifySkillCountDownToC = 18,
	GetMasterClientToS = 19,
	GetPlayerListToS = 20,
	NotifyRemovePlayerToC = 21,
	TGGetMasterClientToS = 22,
	TGGetPlayerListToS = 23,
	TGGetQuestionToS = 24,
	TGSendQuizeStartToS = 25,
	TGSendAnswerToS = 26,
	TGNotifySelectionToC = 27,
	TGSendTimeUpToC = 28,
	TGSendSkillRemoveToS = 29,
	TGSendSkillFireToS = 30,
	TGNotifySkillCountDownToC = 31,
	TGNotifySkillFireToC = 32,
	TGNotifySkillRemoveToC = 33,
	TGNotifyMessageToC = 34,
	TGNotifyTargetToC = 35,
	TGSendTargetToS = 36,
	TGGetResultToS = 37,
	TGSendMessageToS = 38,
	TGNotifyRemovePlayerToC = 39,
}
