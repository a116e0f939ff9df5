/*
 * Static snack tables: ten snacks built from three parallel arrays, plus per-level value and cost
 * tables that ScreenFactoryController indexes with stored level numbers.
 */
using System.Collections.Generic;
public class Snack {	//お菓子テーブルクラス
	public int snackId;	//お菓子ID
	public string snackName;	//お菓子名
	public string snackDetail;
	public int snackEffect;	//お菓子効果

	/// <summary>
	/// Filled once by the static constructor. GetSnackList returns this same list, so a change made
	/// by one caller is seen by every caller.
	/// </summary>
	private static List<Snack> list = new List<Snack>();

	/// <summary>
	/// Experience a snack gives to each deck card, by snack number, e.g. snack 3 gives 200.
	/// </summary>
	public static int[] snackEffectArray = new int[] {
		1,
		50,
		100,
		200,
		400,
		600,
		800,
		1000,
		1500,
		2000
	};

	public static string[] snackNameArray = new string[] {
		"こんぺいとう",
		"やつはし",
		"カステラ",
		"くずもち",
		"饅頭",
		"いもけんぴ",
		"納豆おかき",
		"雷おこし",
		"団子",
		"あめ"
	};

	public static string[] snackDetailArray = new string[] {
		"漢字で書くと金平糖。\nすっごくお高い感じがする不思議！\n\nでも実際はただの砂糖の塊だよっ！\nそしてボーロと並んで、気が付いたら\n踏んづけていたお菓子の代表格だよ♪",
		"京都といえばの有名和菓子だよ♪\nニッキの香りが苦手な人もいるけれど\n私は大好きだな♪\n\nニッキは肉桂って書いてシナモンの\nことでもあるんだよ。\nつまりココアに突っ込めば……\nいや合わないって思うよ！",
		"お父さんがいうには、電話に次いで\n三時のおやつで有名なんだって。\n\nときどき大人は意味不。\nでもカステラは紅茶に合うから\n私もたまに食べたくなるな♪",
		"プルップルのひんやりスイーツ\nの葛餅だよ♪\n\n和菓子っていうとお餅か餡子か\nおせんべいになるけれども\nそれだけじゃない深さがあるよ♪\n\nでもきなこはどこにでもいる。",
		"黒砂糖を練り込んだ皮とこし餡で\nできたお饅頭は、一見すると\nチョコ饅頭に見える罠。\n\n多くの人が騙された、騙されたい\n和菓子No1を誇る詐欺饅頭だよ♪",
		"和製フライドポテイトゥの\nいもけんぴだよ♪\n\nでもさつまいもだから\nポテイトゥではないとか\nいいっこなしだよ。\n\n遠目でみれば騙されるからっ！",
		"ジャパニーズマーベラスフードの\n納豆をおかきにしてしまったよ♪\n納豆嫌いの人はとても食べれない\n恐怖のおかきなんだよっ！\n\nというか、おかき成分が海苔で\n巻いただけな気がするのです。",
		"おこしんで有名な浅草名物\n雷おこしだよ♪\n別名圧縮ポン菓子。\n\n懐かしい味、伝統を感じさせる味。\nそういう感じで、日本語って便利\nだなぁと感じさせる一品だよ♪",
		"古くから三兄弟で有名な日本を\n代表する和菓子の一つだよ♪\n\nあんこだったりみたらしだったり\nあんこだったりあんこだったりするよ♪\n\nつまり大体はあんこで出来ているよ♪\n",
		"ぴよちゃんをかたどった\nべっこう飴だよ♪\n\n飴といえば大阪のおばちゃんの\n第二通貨として有名だけれど、\n実は女子全般飴を隠し持つのが\n常識なんだよ♪"
	};

	/// <summary>
	/// Chocolate cost of the next deck slot, indexed by the current slot level.
	/// </summary>
	public static int[] wakuNeedArray = new int[] {
		5,
		10,
		20,
		30
	};

	/// <summary>
	/// Number of unlocked snacks per snack type level, e.g. level 0 unlocks 2.
	/// </summary>
	public static int[] snackLevelArray = new int[] {
		2,
		3,
		4,
		5,
		6,
		7,
		8,
		9,
		10
	};

	/// <summary>
	/// Has one entry fewer than snackLevelArray; sugarMaxNeedArray, magicMaxNeedArray and
	/// recoverSpeedNeedArray likewise each have one entry fewer than their value tables.
	/// </summary>
	public static int[] snackLevelNeedArray = new int[] {
		3,
		5,
		10,
		15,
		20,
		25,
		30,
		50
	};

	public static int[] sugarMaxArray = new int[] {
		10,
		15,
		20,
		25,
		30,
		35,
		40,
		45,
		50,
		60,
		70,
		80,
		90,
		100
	};

	public static int[] sugarMaxNeedArray = new int[] {
		20,
		100,
		200,
		500,
		600,
		700,
		800,
		1000,
		2000,
		3000,
		4000,
		5000,
		10000
	};

	public static int[] magicMaxArray = new int[] {
		5,
		10,
		15,
		20,
		25,
		30,
		35,
		40,
		50
	};

	public static int[] magicMaxNeedArray = new int[] {
		3,
		5,
		10,
		15,
		20,
		30,
		40,
		50
	};

	/// <summary>
	/// Hours between automatic refills per speed level, from 24 down to 1.
	/// </summary>
	public static int[] recoverSpeedArray = new int[] {
		24,
		12,
		9,
		6,
		5,
		4,
		3,
		2,
		1
	};

	public static int[] recoverSpeedNeedArray = new int[] {
		200000,
		1000000,
		3000000,
		5000000,
		10000000,
		20000000,
		30000000,
		50000000
	};

	public Snack( int snackId, string snackName, int snackEffect, string snackDetail)	//コンストラクタ
	{
		this.snackId = snackId;
		this.snackName = snackName;
		this.snackEffect = snackEffect;
		this.snackDetail = snackDetail;
	}

	public static List<Snack> GetSnackList()
	{
		return list;
	}

	/// <summary>
	/// Builds ten Snack rows from index i of the name, effect and detail arrays, each of which
	/// holds ten entries.
	/// </summary>
	static Snack() {	//静的コンストラクタ
		for ( int i = 0; i < 10; i++ ) {
			list.Add( new Snack( i, snackNameArray[i], snackEffectArray[i], snackDetailArray[i] ) );
		}
	}
}
